/*
 * Lays out the X-axis layer of an XY view and a small length-reference scale beside a Y axis,
 * handing rectangles, vertex arrays and text objects to m_rd and to helper methods. DrawXAxes is
 * the main loop: for each X axis it calls BHC once over the axis range, or, in sweeping scroll
 * mode, once or twice over ranges one axis span apart, each inside its own rectangle passed to
 * m_rd.UF. Texts gathered per axis go to m_rd.SI and to m_viewXY.MOB; plot-area texts are
 * collected across all axes and issued once at the end. The static triggering grids build their
 * vertex data once, keep it on the axis, and reuse it on later calls. The remaining methods are
 * helpers: point filters by coordinate range and a label-spacing estimate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using Optimizations;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Series;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.PieChart;
using Arction.LightningChartUltimate.SeriesCursors;
using Arction.LightningChartUltimate.Util;
using Arction.LightningChartUltimate.Text;
using Arction.LightningChartUltimate.Texts;
using Arction.LightningChartUltimate.Designer;
using Arction.LightningChartUltimate.LegendBoxes;
using Arction.LightningChartUltimate.LinearGauges;
using Arction.LightningChartUltimate.SerieEditor;
using Arction.LightningChartUltimate.GraphicElements;
using Arction.License;

namespace Arction.LightningChartUltimate
{
	#region LightningChartUltimate.
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		#region LightningChartUltimate Methods

        /// <summary>
        /// Returns a new array holding, in their original order, the points whose Y lies in the
        /// closed range [min, max]. With limits (5, 1) and points of Y 0, 1, 3 and 6, the limits
        /// become (1, 5) and the points with Y 1 and 3 are kept. An empty input gives an empty
        /// array.
        /// </summary>
        private PointFloat[] FilterPointsByY(PointFloat[] aYValues, Single fYLimitMin, Single fYLimitMax)
		{
			Single fYLimitTemp;
			// Limits given in reverse order are swapped so callers may pass them either way;
			// without the swap the two-sided test below would reject every point.
			if (fYLimitMin > fYLimitMax)
			{
				fYLimitTemp = fYLimitMax;
				fYLimitMax = fYLimitMin;
				fYLimitMin = fYLimitTemp;
			}
			// The list grows only as points pass, so its size ends equal to the number of points
			// in range.
			List<PointFloat> listValuesInLimits = new List<PointFloat>();

			Int32 iCount = aYValues.Length;
			for (Int32 i = 0; i < iCount; i++)
                if (fYLimitMin <= aYValues[i].Y && aYValues[i].Y <= fYLimitMax)
					listValuesInLimits.Add(aYValues[i]);
			return listValuesInLimits.ToArray();
		}

        /// <summary>
        /// Same filter as FilterPointsByY but on X: it keeps the points whose X lies in the closed
        /// range, in input order. For example, limits (10, 0) become (0, 10), so X values −1, 0, 10
        /// and 11 keep only 0 and 10.
        /// </summary>
        private PointFloat[] FilterPointsByX(PointFloat[] aXValues, Single fXLimitMin, Single fXLimitMax)
        {
            Single fXLimitTemp;
            // Reversed limits are swapped first, as in the Y filter, so the test below is always
            // made against min ≤ max.
            if (fXLimitMin > fXLimitMax)
            {
                fXLimitTemp = fXLimitMax;
                fXLimitMax = fXLimitMin;
                fXLimitMin = fXLimitTemp;
            }
            List<PointFloat> listValuesInLimits = new List<PointFloat>();

            Int32 iCount = aXValues.Length;
            for (Int32 i = 0; i < iCount; i++)
                if (fXLimitMin <= aXValues[i].X && aXValues[i].X <= fXLimitMax)
                    listValuesInLimits.Add(aXValues[i]);
            return listValuesInLimits.ToArray();
        }

        // Calculates labels size
        private Int32 CalculateLabelsThinStep(AxisBase axisX, Double fMainMin, Double fMainMax, String sErrorText_X, String sErrorText_Y, Double[] dMinorValues, Int32 iCount, Font fontValues, 
            LightningChartUltimate.ZE delGetTextSize, Single fAxisLength, ref Int32 iLabelHorizCount, ref Int32 iLabelHeight)
        {
            // Measures every label that would be shown (maximum, minimum, then iCount minor
            // values) and returns how many labels to step over so they fit along fAxisLength. The
            // ref outputs carry the longest label in characters (not pixels) and the tallest label
            // extent after it is passed with the label angle to global::A.YH.F.
            Int32 iThinStep = 1;
            String sText;
            Double dValue;

            //-------------Main-------------//

            // Maximum
            sText = axisX.FormatAxisValue(fMainMax, sErrorText_Y, sErrorText_X);
            // Stays true, so the fit test at the end runs on every call.
            bool bLabelOnHorizAxis = true;


            SharpDX.Vector2 axisDirectionVector = new SharpDX.Vector2(0f, 1f);
            // The maximum's label sets both outputs outright, so the values the caller passed in
            // are replaced whenever this text is non-empty. Later labels can only raise them.
            if (!String.IsNullOrEmpty(sText))
            {
                iLabelHorizCount = sText.Length;
                iLabelHeight = (Int32)Math.Ceiling(global::A.YH.F(m_rd.HI(sText, fontValues), axisX.m_dLabelsAngle, axisDirectionVector));
            }

            // Minimum
            sText = axisX.FormatAxisValue(fMainMin, sErrorText_Y, sErrorText_X);
            // The minimum's label can only enlarge the outputs, never shrink them. An empty
            // formatted text is skipped and leaves them unchanged.
            if (!String.IsNullOrEmpty(sText))
            {
                Int32 iHeight = Math.Max(iLabelHeight, (Int32)Math.Ceiling(global::A.YH.F(m_rd.HI(sText, fontValues), axisX.m_dLabelsAngle, axisDirectionVector)));
                if (iLabelHeight < iHeight)
                    iLabelHeight = iHeight;
                Int32 iWidth = sText.Length;
                if (iLabelHorizCount < iWidth)
                    iLabelHorizCount = iWidth;
            }

            //-------------Additional-------------//
            for (Int32 i = 0; i < iCount; i++)
            {
                dValue = dMinorValues[i];
                sText = axisX.FormatAxisValue(dValue, sErrorText_Y, sErrorText_X);
                if (!String.IsNullOrEmpty(sText))
                {
                    if (iLabelHorizCount < sText.Length)
                        iLabelHorizCount = sText.Length;
                    Int32 iHeight = (Int32)Math.Ceiling(global::A.YH.F(delGetTextSize(sText, fontValues), axisX.m_dLabelsAngle, axisDirectionVector));
                    if (iLabelHeight < iHeight)
                        iLabelHeight = iHeight;
                }
            }

            if (bLabelOnHorizAxis)
            {
                // Estimates how many label extents fit along the axis. For example, length 198 and
                // height 20 give (198 + 2) / 20 = 10. With 25 minor values the step becomes 25 /
                // 10 + 1 = 3, so every third label is kept. With 10 or fewer values the step stays
                // 1.
                Int32 iMaxBoxCount = ((Int32)fAxisLength + 2) / iLabelHeight;
                // Clamping to 1 keeps the later division iCount / iMaxBoxCount defined when the
                // axis is shorter than one label.
                if (iMaxBoxCount < 1)
                    iMaxBoxCount = 1;
                if (iMaxBoxCount < iCount)
                    iThinStep = (Int32)(iCount / iMaxBoxCount) + 1;
            }

            return iThinStep;
        }

        /// <summary>
        /// Places a two-bar reference scale for axisY, sized to round value lengths. It uses the
        /// first X axis for the horizontal bar. The preferred pixel size is passed through
        /// m_viewXY.OID for each axis, rounded to a friendly value, and the pixel size is rescaled
        /// to match. Label texts, and their shadow texts, are appended to listTempTexts rather than
        /// issued here.
        /// </summary>
        private void DrawMiniScale
            (
            AxisY axisY, Single fViewMarginTop, Single fViewMarginBottom, Int32 iMiniscaleMarginX, Int32 iMiniscaleMarginY,
            ref System.Collections.Generic.List<A.GH> listTempTexts
            )
        {
            // The horizontal part depends on X axis index 0, so with no X axes nothing is laid
            // out.
            if (this.m_viewXY.m_listXAxes == null || this.m_viewXY.m_listXAxes.Count == 0)
                return;

            AxisX axisX = this.m_viewXY.m_listXAxes[0];
            Double dAxisLengthPixX = this.m_viewXY.OID(axisX,
                axisY.m_miniScale.m_preferredSize.Width,
                0);

            Double dAxisLengthPixY = this.m_viewXY.OID(axisY,
                0,
                axisY.m_miniScale.m_preferredSize.Height);
            // The Y result can come back negative; it is made positive so the ratio below and the
            // resulting height stay positive.
            if (dAxisLengthPixY < 0)
                dAxisLengthPixY = -dAxisLengthPixY;
           
            Double dAxisLengthScaleX = 1, dAxisLengthScaleY = 1;

            String sFormatStringX;
            // Rounds the raw value length to the nearest friendly value, preferring halves and
            // tenths, and returns the format string used later for the label number.
            dAxisLengthScaleX = AxisBase.CalculateUserFriendlyScaleRange(dAxisLengthPixX,
                out sFormatStringX, UserFriendlyScaleCalcCondition.Nearest, 
                ScaleMultipleFlags.PreferHalves | ScaleMultipleFlags.PreferTenths);

            String sFormatStringY;
            dAxisLengthScaleY = AxisBase.CalculateUserFriendlyScaleRange(dAxisLengthPixY,
                out sFormatStringY, UserFriendlyScaleCalcCondition.Nearest, 
                ScaleMultipleFlags.PreferHalves | ScaleMultipleFlags.PreferTenths);

            // Rescales the preferred size by how much the rounding changed the value. For example,
            // width 100, raw value 3.7 and rounded value 4 give round(4 / 3.7 × 100) = 108 pixels.
            Int32 iMiniscaleWidth  = (Int32)Math.Round(dAxisLengthScaleX / dAxisLengthPixX * axisY.m_miniScale.m_preferredSize.Width);
            Int32 iMiniscaleHeight = (Int32)Math.Round(dAxisLengthScaleY / dAxisLengthPixY * axisY.m_miniScale.m_preferredSize.Height);

            Int32 iX = 0; 
            Single fY = 0;

            // Horizontal placement uses the view's left margin and QM minus the right margin as
            // the two edges, then applies the configured offset. Center and Right subtract the
            // computed width so the scale's own middle or right side lands on the anchor.
            if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                iX = this.m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.m_iX;
            else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                iX = (this.m_viewXY.m_iMarginLeft + QM - this.m_viewXY.m_iMarginRight) / 2  
                    + axisY.m_miniScale.m_offset.m_iX - (iMiniscaleWidth / 2);
            else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                iX = QM - this.m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.m_iX 
                    - iMiniscaleWidth;
            
            // Vertical placement does the same between fViewMarginTop and fViewMarginBottom.
            // Center and Bottom subtract the computed height.
            if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
                fY = fViewMarginTop + axisY.m_miniScale.m_offset.m_iY;
            else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
                fY = (fViewMarginTop + fViewMarginBottom) / 2 + axisY.m_miniScale.m_offset.m_iY - iMiniscaleHeight / 2;
            else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
                fY = fViewMarginBottom + axisY.m_miniScale.m_offset.m_iY - iMiniscaleHeight;

            // The caller's extra margins are added after alignment, so they shift the scale
            // whatever alignment was chosen.
            iX += iMiniscaleMarginX;
            fY += iMiniscaleMarginY;

            // Thickness of marks
            Int32 iMarkThickness = 1;
            // End marks stick out this many pixels past each side of the bar.
            Int32 iMarkLength = 2;
            // Full end-mark width is the bar thickness plus both overhangs. For example, thickness
            // 3 gives 3 + 2 × 2 = 7.
            Int32 iMarkWidthFull = axisY.m_miniScale.m_iThickness + (2 * iMarkLength);


            // Drawing lines
            if (axisY.m_miniScale.m_bShowY)
            {
                // A logarithmic Y axis reports InvalidLogAxisOperation through XBC and skips only
                // the vertical part; the horizontal part below still runs.
                if (axisY.m_scaleType == ScaleType.Logarithmic)
                {
                    XBC(ErrorType.InvalidLogAxisOperation, this, "Miniscale: Axis has logarithmic scale!",
                        "", false);
                }
                else
                {
                    // Vertical line
                    int iHeight = iMiniscaleHeight - iMarkThickness;
                    // With Center direction the vertical bar is shortened by one more mark
                    // thickness than in the other directions.
                    if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
                        iHeight -= iMarkThickness;
                    // The bar starts one mark thickness below fY, leaving room for the start mark
                    // laid at fY.
                    m_rd.XI(new RectangleF(iX, fY + iMarkThickness, (Int32)axisY.m_miniScale.m_iThickness, 
                        iHeight), axisY.m_miniScale.m_color);

                    // Horiz start line
                    m_rd.XI(new RectangleF(iX - iMarkWidthFull / 2 + (Int32)axisY.m_miniScale.m_iThickness / 2, 
                        fY, iMarkWidthFull, iMarkThickness), axisY.m_miniScale.m_color);

                    // Horiz end line
                    Int32 iEnd = iMarkLength;
                    // The end mark is full width when there is no horizontal bar, or the bars meet
                    // at the middle. Otherwise it overhangs only iMarkLength, because the
                    // horizontal bar continues from that corner.
                    if (!axisY.m_miniScale.m_bShowX || axisY.m_miniScale.Direction == VerticalDirection.Center)
                        iEnd = iMarkWidthFull;
                    m_rd.XI(new RectangleF
                        (iX - iMarkWidthFull / 2 + (Int32)axisY.m_miniScale.m_iThickness / 2, 
                        fY + iMiniscaleHeight - iMarkThickness, iEnd, iMarkThickness), axisY.m_miniScale.m_color);

                    //
                    // Miniscale Y label
                    //
                    if (axisY.m_miniScale.m_labelY.m_bVisible)
                    {
                        // Text
                        String sText = dAxisLengthScaleY.ToString(sFormatStringY) + Environment.NewLine + axisY.m_units.m_strTitleText;

                        // The label sits iDistance pixels left of the bar. Near puts it at the top
                        // with far-side alignment, Center at mid-height, and Far at the bottom
                        // with near-side alignment. Vertical alignment stays Near in all cases.
                        Alignment TextAlignHoriz = Alignment.Center, TextAlignVert = Alignment.Near;
                        Int32 iTextPositionX = iX - axisY.m_miniScale.m_labelY.m_iDistance;
                        Single fTextPositionY = 0f;
                        if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
                        {
                            TextAlignHoriz = Alignment.Far;
                            fTextPositionY = fY;
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
                        {
                            TextAlignHoriz = Alignment.Center;
                            fTextPositionY = fY + iMiniscaleHeight / 2;
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
                        {
                            TextAlignHoriz = Alignment.Near;
                            fTextPositionY = fY + iMiniscaleHeight;
                        }
                        Font font = axisY.m_miniScale.m_labelY.m_font;

                        // XT is passed by ref here and reassigned from m_rd.HI right after, so
                        // later code reads the fresh size from XT.
                        A.GH createdText = new A.GH
                            (axisY.m_miniScale.m_labelY, null, sText, new PointFloat(iTextPositionX, fTextPositionY),
                            font, axisY.m_miniScale.m_labelY.m_color, TextAlignVert, TextAlignHoriz,
                            axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.XT);

                        //Shadow
                        listTempTexts.AddRange(axisY.m_miniScale.m_labelY.m_shadow.JYC(createdText));

                        listTempTexts.Add(createdText);

                        axisY.m_miniScale.m_labelY.XT = m_rd.HI(sText, font);

                        // The fill and border box is centred on the point KCC returns for the
                        // created text and sized from XT. It is then passed to JGC with the
                        // label's fill, border and angle.
                        PointFloat pfCenter = KCC(createdText, new LightningChartUltimate.ZE(m_rd.HI));
                        RectangleF rcTextBounds = new RectangleF(pfCenter.X - axisY.m_miniScale.m_labelY.XT.Width / 2,
                            pfCenter.Y - axisY.m_miniScale.m_labelY.XT.Height / 2, axisY.m_miniScale.m_labelY.XT.Width,
                            axisY.m_miniScale.m_labelY.XT.Height);

                        // Fill, border
                        JGC(rcTextBounds, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill,
                            false, RectangleF.Empty, axisY.m_miniScale.m_labelY.m_dAngle,
                            axisY.m_miniScale.m_labelY.m_border.m_style, axisY.m_miniScale.m_labelY.m_border.m_fWidth,
                            axisY.m_miniScale.m_labelY.m_border.m_color1, axisY.m_miniScale.m_labelY.m_border.m_color2, false);
                    }
                }
            }
            // The horizontal part is independent of the vertical one and runs even when the Y part
            // was skipped for a logarithmic scale.
            if (axisY.m_miniScale.m_bShowX)
            {
                if (axisX.m_scaleType == ScaleType.Logarithmic)
                {
                    XBC(ErrorType.InvalidLogAxisOperation, this, "Miniscale: Orthogonal axis has logarithmic scale!",
                        "", false);
                    // Returning here only skips the horizontal part, since nothing follows it in
                    // this method.
                    return;
                }

                // Horiz line
                Single fRectY = fY;
                // Cleared when the bars meet at mid-height, because the left end mark would then
                // lie inside the vertical bar.
                bool bFirstHohizontalLine = true;
                // With Center direction and the vertical bar shown, the horizontal bar is centred
                // vertically. Up moves it to the bottom. Any other direction leaves it at fY, the
                // top.
                if ((axisY.m_miniScale.m_enumDirection == VerticalDirection.Center) && axisY.m_miniScale.m_bShowY)
                {
                    fRectY = fY + iMiniscaleHeight / 2 - (Int32)axisY.m_miniScale.m_iThickness / 2;
                    bFirstHohizontalLine = false;
                }
                else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Up)
                    fRectY = fY + iMiniscaleHeight - axisY.m_miniScale.m_iThickness;

                // Shown together with the vertical bar, the horizontal bar starts right after it
                // and stops one mark thickness before the right end mark.
                Int32 iWidth = iMiniscaleWidth - (Int32)axisY.m_miniScale.m_iThickness - iMarkThickness;
                Int32 iRectMarksX = iX + (Int32)axisY.m_miniScale.m_iThickness;
                Single fEndLineY = fY + iMiniscaleHeight;
                Int32 iLeftLineLength = iMarkLength;
                //Include miniscale Y
                if (!axisY.m_miniScale.m_bShowY)
                {
                    iRectMarksX = iX + iMarkThickness;
                    iWidth = iMiniscaleWidth - 2 * iMarkThickness;
                    fEndLineY = fRectY - iMarkWidthFull / 2 + (Int32)axisY.m_miniScale.m_iThickness / 2;
                    iLeftLineLength = iMarkWidthFull;
                }

                // X mark
                m_rd.XI(new RectangleF(iRectMarksX, fRectY, iWidth, (Int32)axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_color);

                // Left end line
                if (bFirstHohizontalLine)
                    m_rd.XI(new RectangleF(iX, fEndLineY, iMarkThickness, iLeftLineLength), axisY.m_miniScale.m_color);
                // Right end line
                m_rd.XI(new RectangleF(iX + iMiniscaleWidth - iMarkThickness,
                    fRectY - iMarkWidthFull / 2 + (Int32)axisY.m_miniScale.m_iThickness / 2,
                    iMarkThickness, iMarkWidthFull), axisY.m_miniScale.m_color);

                //
                // Miniscale X label
                //
                if (axisY.m_miniScale.m_labelX.m_bVisible)
                {
                    // Text
                    String sText = dAxisLengthScaleX.ToString(sFormatStringX) + Environment.NewLine + axisX.m_units.m_strTitleText;

                    // The X label's horizontal alignment is copied from its alignment setting. The
                    // same setting also picks its vertical position: Near puts it iDistance above
                    // the bar, Center on the bar's middle, and Far iDistance below the bar's far
                    // side.
                    Alignment TextAlignHoriz = axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment TextAlignVert = Alignment.Center;
                    Int32 iTextPositionX = iX + iMiniscaleWidth / 2;
                    Single fTextPositionY = 0f;
                    if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
                    {
                        fTextPositionY = fRectY - axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
                    {
                        fTextPositionY = fRectY + axisY.m_miniScale.m_iThickness / 2;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
                    {
                        fTextPositionY = fRectY + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    Font font = axisY.m_miniScale.m_labelX.m_font;

                    // Built the same way as the Y label. XT is refreshed from m_rd.HI after
                    // creation and sizes the fill and border box.
                    A.GH createdText = new A.GH
                        (axisY.m_miniScale.m_labelX, null, sText, new PointFloat(iTextPositionX, fTextPositionY),
                        font, axisY.m_miniScale.m_labelX.m_color, TextAlignVert, TextAlignHoriz,
                        axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.XT);

                    //Shadow
                    listTempTexts.AddRange(axisY.m_miniScale.m_labelX.m_shadow.JYC(createdText));

                    listTempTexts.Add(createdText);

                    axisY.m_miniScale.m_labelX.XT = m_rd.HI(sText, font);

                    PointFloat pfCenter = KCC(createdText, new LightningChartUltimate.ZE(m_rd.HI));
                    RectangleF rcTextBounds = new RectangleF(pfCenter.X - axisY.m_miniScale.m_labelX.XT.Width / 2,
                        pfCenter.Y - axisY.m_miniScale.m_labelX.XT.Height / 2, axisY.m_miniScale.m_labelX.XT.Width,
                        axisY.m_miniScale.m_labelX.XT.Height);

                    // Fill, border
                    JGC(rcTextBounds, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill,
                        false, RectangleF.Empty, axisY.m_miniScale.m_labelX.m_dAngle,
                        axisY.m_miniScale.m_labelX.m_border.m_style, axisY.m_miniScale.m_labelX.m_border.m_fWidth,
                        axisY.m_miniScale.m_labelX.m_border.m_color1, axisY.m_miniScale.m_labelX.m_border.m_color2, false);
                    
                }
            }


        }

        /// <summary>
        /// Runs only when the major grid exists and is visible. It passes the view's top margin,
        /// the height of YOB and the caller's margins to BHC. Unlike DrawXAxes, the sub-tick grid
        /// flag is off, the display-rectangles flag is on, and the logarithmic flag is always
        /// false.
        /// </summary>
        private void PreDrawXAxisGrid(AxisX axisX, Double dViewMarginLeft, Double dViewMarginRight, Int32 iViewMarginTop)
        {
            if (axisX.m_majorGrid == null || !axisX.m_majorGrid.m_bVisible)
                return;

            Boolean bSubTickGrid = false;
            Boolean bDisplayRectangles = true;
            List<A.GH> listGridTexts = new List<A.GH>();
            List<A.GH>
                viewAtPlotArea = new List<A.GH>(),
                axisTexts = new List<A.GH>();


            // The same FF(true), FF(false) pair opens DrawXAxes.
            m_rd.FF(true);
            m_rd.FF(false);

            BHC(axisX, m_viewXY.m_iMarginTop, m_viewXY.YOB.Height, iViewMarginTop, dViewMarginLeft, dViewMarginRight, 
                false, false, bSubTickGrid, bDisplayRectangles,
                false, ref listGridTexts, ref viewAtPlotArea, ref axisTexts);
        }

        /// <summary>
        /// Lays out evenly spaced minor grid lines across the plot width. It builds the vertex data
        /// only when axisX.m_triggering.AH is null and reuses AH afterwards, so changed options or
        /// margins take effect only once AH is cleared.
        /// </summary>
        private void DrawStaticXGridMinor(AxisX axisX)
        {
            Int32 iMinorThickness = 1;
            if (axisX.m_triggering.AH == null) 
            {
                // One line per minor division boundary. For example, 4 major divisions × 5 minor
                // divisions + 1 = 21 lines.
                Int32 iMinorCount = (Int32)(axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount *
                    axisX.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
                // Fewer than two lines would make the step below divide by zero, so nothing is
                // built or passed to YH.
                if (iMinorCount < 2)
                    return;

                Int32 iEndCount = iMinorCount * 2;

                // Two vertices per line, sharing one X. Only X is set here; Y keeps the default of
                // zero before the array goes to QJC.
                PointFloat[] aVertices = new PointFloat[iEndCount];
                Single fMinorInitialX = this.m_viewXY.m_iMarginLeft;
                Single fMinorXStep = (Single)(this.QM - this.m_viewXY.m_iMarginRight -
                    this.m_viewXY.m_iMarginLeft) / (Single)(iMinorCount - 1);
                for (Int32 i = 0; i < iEndCount; i += 2)
                {
                    // Because i advances by 2, i / 2 is the line index. With 21 lines over 800
                    // pixels the step is 800 / 20 = 40, so lines fall at margin + 0, 40, … 800.
                    Single fMinorX = fMinorInitialX + (Single)i * fMinorXStep / 2;
                    aVertices[i].X = fMinorX;
                    aVertices[i + 1].X = fMinorX;
                }

                // A fixed one-pixel, solid, non-antialiased style; only the colour comes from the
                // options.
                LineStyle lsGrid = new LineStyle(null);
                lsGrid.m_enumAntiAliasing = LineAntialias.None;
                lsGrid.m_color = axisX.m_triggering.m_staticXGridMinorOptions.m_color;
                lsGrid.m_enumPattern = LinePattern.Solid;
                lsGrid.m_iPatternScale = 1;
                lsGrid.m_fWidth = iMinorThickness;

                axisX.m_triggering.AH = m_rd.BG(QJC(aVertices, true, axisX.m_triggering.m_staticXGridMinorOptions), true, lsGrid, true, false);
            }


            // Runs on every call, with the cached AH.
            m_rd.YH(axisX.m_triggering.AH);

        }
        /// <summary>
        /// Major counterpart of DrawStaticXGridMinor, cached in m_triggering.BH. It makes one line
        /// per major division boundary. For example, 10 divisions give 11 lines at steps of width /
        /// 10 from the left margin.
        /// </summary>
        private void DrawStaticXGridMajor(AxisX axisX)
        {
            Int32 iMajorThickness = 1;
            if (axisX.m_triggering.BH == null)
            {
                Int32 iPixels = (Int32)axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
                // A division count of zero gives one line and returns, avoiding a zero divisor in
                // the step.
                if (iPixels < 2)
                    return;
                int iEnd = iPixels * 2;

                PointFloat[] aVertices = new PointFloat[iEnd];
                Single fInitialX = this.m_viewXY.m_iMarginLeft;
                Single fxStep = (Single)(this.QM - this.m_viewXY.m_iMarginRight -
                    this.m_viewXY.m_iMarginLeft) / (Single)(iPixels - 1);
                for (Int32 i = 0; i < iEnd; i += 2)
                {
                    Single fX = fInitialX + (Single)i * fxStep / 2;
                    aVertices[i].X = fX;
                    aVertices[i + 1].X = fX;
                }

                LineStyle lsGrid = new LineStyle(null);
                lsGrid.m_enumAntiAliasing = LineAntialias.None;
                lsGrid.m_color = axisX.m_triggering.m_staticXGridMajorOptions.m_color;
                lsGrid.m_enumPattern = LinePattern.Solid;
                lsGrid.m_iPatternScale = 1;
                lsGrid.m_fWidth = iMajorThickness;

                axisX.m_triggering.BH = m_rd.BG(QJC(aVertices, true, axisX.m_triggering.m_staticXGridMajorOptions), true, lsGrid, true, false);
            }
            m_rd.YH(axisX.m_triggering.BH);
        }

        // Main draw
        private void DrawXAxes()
		{
            // The same FF(true), FF(false) pair as in PreDrawXAxisGrid precedes all layout.
            m_rd.FF(true);
            m_rd.FF(false); 

            #region Main

            // Cleaning viewport from point list
            m_viewXY.MOB.Clear();

            // Texts::
            Boolean bSubTickGrid = true;
            // These flags are shared by every BHC call in the loop. They differ from
            // PreDrawXAxisGrid: the grid is placed over data, the sub-tick grid is on, and display
            // rectangles are off.
            Boolean bDisplayRectangles = false;
            bool bGridsOverData = true;
            List<A.GH> 
                viewAtPlotArea  = new List<A.GH>(),
                axisTexts = new List<A.GH>(),
                axisTexts2 = new List<A.GH>();


            // Separate counters, because the title, units and tick alignments below are taken only
            // for axes that have that object, while labels position and alignment are indexed by
            // axis number.
            Int32 iIndexAlignmentTitleX = 0, iIndexAlignmentUnitsX = 0, iIndexAlignmentTicksMajorX = 0, iIndexAlignmentTicksMinorX = 0;
            for (Int32 i = 0; i < LQ; i++)
            {
                // DQ and MQ are read at the same index: MQ[i] is the bottom margin passed to BHC
                // for axis DQ[i].
                AxisX currentAxisX = DQ[i];
                Single viewMarginBottom = MQ[i];
                // Owners are set only when either sub-node reference is missing, so an axis is
                // wired once and then left alone.
                if (currentAxisX.B == null || currentAxisX.A == null)
                    currentAxisX.SetSubNodeOwners(m_viewXY);


                Boolean bLogarithmicAxisX = currentAxisX.LWB(m_viewXY);

                // Sweeping picks one of two layouts from where the scroll position sits relative
                // to a gap at the axis end. For example, range 0–100 and a 10 % gap give scrollGap
                // 10: position 80 stays in state 1, and 95 > 90 gives state 2.
                if (currentAxisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    int iStateSweep = 1; // граница между последней точкой и левой границей видимой области
                    Double valRange = currentAxisX.m_dMaximum - currentAxisX.m_dMinimum;
                    Double scrollGap = currentAxisX.m_dSweepingGapPercents * valRange / 100;
                    if (currentAxisX.m_dScrollPos > currentAxisX.m_dMaximum - scrollGap)
                        iStateSweep = 2; // граница между последней точкой и правой границей видимой области

                    if (iStateSweep == 1)
                    {
                        // State 1 passes an empty rectangle to UF and then lays out the axis once
                        // over its plain minimum-to-maximum range.
                        m_rd.UF(Rectangle.Empty);

                        List<A.GH> listSweepTextsCurrent = new List<A.GH>();
                        BHC(currentAxisX, viewMarginBottom,
                            m_viewXY.YOB.Height, 0, currentAxisX.m_dMinimum, currentAxisX.m_dMaximum,
                            bGridsOverData, bLogarithmicAxisX, bSubTickGrid, bDisplayRectangles,
                            true, ref listSweepTextsCurrent, ref viewAtPlotArea, ref axisTexts);

                        if (listSweepTextsCurrent.Count > 0)
                            m_rd.SI(listSweepTextsCurrent);

                        if (0 < axisTexts.Count)
                            m_viewXY.MOB.AddRange(axisTexts);
                    }
                    else
                    {
                        //
                        // STATE 2
                        //

                        // Left axis state position
                        Double dBaseStartPositionX = currentAxisX.m_dScrollPos - valRange + scrollGap;

                        // Gap width in pixels. For example, an 800-pixel plot with a 10 % gap
                        // gives 80.
                        Int32 iRectWidth = MathRoutines.RoundToInt((this.QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * currentAxisX.m_dSweepingGapPercents / 100);

                        Rectangle rectangleGRB = m_viewXY.YOB;

                        // Beginning of state one, end of data
                        if (currentAxisX.m_bReversed)
                        {
                            currentAxisX.RI.X = rectangleGRB.X - 1;
                            currentAxisX.RI.Width = MathRoutines.RoundToInt(
                                currentAxisX.ValueToCoord(dBaseStartPositionX)
                                - m_viewXY.m_iMarginLeft);
                        }
                        else
                        {
                            currentAxisX.RI.X = MathRoutines.RoundToInt(
                                    currentAxisX.ValueToCoord(dBaseStartPositionX));

                            currentAxisX.RI.Width = this.QM - m_viewXY.m_iMarginRight - currentAxisX.RI.X + 1;
                        }

                        // A zero or negative width means the older part has no visible extent, so
                        // its layout is skipped.
                        if (currentAxisX.RI.Width > 0)
                        {
                            currentAxisX.RI.Y = 0;
                            currentAxisX.RI.Height = PM;

                            List<A.GH> listSweepTexts1 = new List<A.GH>();

                            m_rd.UF(currentAxisX.RI);

                            // The older part is laid out over the unshifted axis range, inside RI.
                            BHC(currentAxisX, viewMarginBottom,
                                m_viewXY.YOB.Height, 0, currentAxisX.m_dMinimum, currentAxisX.m_dMaximum,
                                bGridsOverData, bLogarithmicAxisX, bSubTickGrid, bDisplayRectangles,
                                true, ref listSweepTexts1, ref viewAtPlotArea, ref axisTexts);
                            // Before the texts go to SI, RI is widened past the plot: to x = 0
                            // when reversed, or out to QM otherwise. It is restored afterwards so
                            // RI keeps the plot-area extent.
                            if (listSweepTexts1.Count > 0)
                            {
                                // Copying data to return
                                Int32 iRectWidth1Copy = currentAxisX.RI.Width;
                                Int32 iRectLeft1Copy = currentAxisX.RI.X;

                                if (currentAxisX.m_bReversed)
                                {
                                    currentAxisX.RI.Width = m_viewXY.m_iMarginLeft + iRectWidth1Copy;
                                    currentAxisX.RI.X = 0;
                                }
                                else
                                {
                                    currentAxisX.RI.Width = this.QM - iRectLeft1Copy;
                                }

                                m_rd.UF(currentAxisX.RI);
                                m_rd.SI(listSweepTexts1);

                                // Restoring copied data
                                currentAxisX.RI.X = iRectLeft1Copy;
                                currentAxisX.RI.Width = iRectWidth1Copy;
                            }

                            if (0 < axisTexts.Count)
                                m_viewXY.MOB.AddRange(axisTexts);

                            // The region is reset to empty so the next part does not inherit RI.
                            m_rd.UF(Rectangle.Empty);
                        }



                        // Beginning of data, end of state one
                        Boolean bCorrectedWidthLastheld = false;

                        // SI
                        if (currentAxisX.m_bReversed)
                        {
                            // Reversed: SI starts at the coordinate of position − range. If the
                            // gap would pass the left plot edge, the width becomes the plot width
                            // minus the gap, and the later widening is suppressed.
                            Int32 iX = MathRoutines.RoundToInt(currentAxisX.ValueToCoord(currentAxisX.m_dScrollPos - valRange));
                            currentAxisX.SI.X = iX;
                            if (iX - iRectWidth < rectangleGRB.Left)
                            {
                                currentAxisX.SI.Width = rectangleGRB.Right - rectangleGRB.Left - iRectWidth;
                                bCorrectedWidthLastheld = true;
                            }
                            else
                                currentAxisX.SI.Width = rectangleGRB.Right - iX;

                        }
                        else
                        {
                            Int32 iX = MathRoutines.RoundToInt(currentAxisX.ValueToCoord(currentAxisX.m_dScrollPos - valRange));
                            // Not reversed: if the gap would pass the right edge, the width
                            // becomes the plot width minus the gap and SI.X is not set here.
                            // Otherwise SI runs from one pixel left of YOB to the coordinate.
                            if (iX + iRectWidth > this.QM - m_viewXY.m_iMarginRight)
                            {
                                currentAxisX.SI.Width = this.QM - iRectWidth - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                bCorrectedWidthLastheld = true;
                            }
                            else
                            {
                                currentAxisX.SI.X = rectangleGRB.X - 1;
                                currentAxisX.SI.Width = iX - currentAxisX.SI.X;
                            }
                        }

                        if (currentAxisX.SI.Width > 0)
                        {
                            List<A.GH> listSweepTexts2 = new List<A.GH>();

                            currentAxisX.SI.Y = 0;
                            currentAxisX.SI.Height = PM;

                            m_rd.UF(currentAxisX.SI);

                            BHC(currentAxisX, viewMarginBottom,
                                m_viewXY.YOB.Height, 0, currentAxisX.m_dMinimum + valRange, currentAxisX.m_dMaximum + valRange,
                                bGridsOverData, bLogarithmicAxisX, bSubTickGrid, bDisplayRectangles,
                                true, ref listSweepTexts2, ref viewAtPlotArea, ref axisTexts2);

                            // Texts get a widened region only when the width was not corrected
                            // above. The original X and width are restored after SI.
                            if (listSweepTexts2.Count > 0)
                            {
                                // Copying data to return
                                Int32 iSIWidthCopy = currentAxisX.SI.Width;
                                Int32 iSILeftCopy = currentAxisX.SI.X;
                                // X axis extents correction
                                if (currentAxisX.m_bReversed)
                                {
                                    if (!bCorrectedWidthLastheld)
                                        currentAxisX.SI.Width = this.QM - iSILeftCopy;
                                }
                                else
                                {
                                    if (!bCorrectedWidthLastheld)
                                    {
                                        currentAxisX.SI.X = 0;
                                        currentAxisX.SI.Width = m_viewXY.m_iMarginLeft + iSIWidthCopy;
                                    }
                                }

                                m_rd.UF(currentAxisX.SI);
                                m_rd.SI(listSweepTexts2);

                                // Restoring copied data
                                currentAxisX.SI.X = iSILeftCopy;
                                currentAxisX.SI.Width = iSIWidthCopy;
                            }

                            // The newer part collects into axisTexts2, while the older part used
                            // axisTexts.
                            if (0 < axisTexts2.Count)
                                m_viewXY.MOB.AddRange(axisTexts2);

                            m_rd.UF(Rectangle.Empty);
                        }
                    }
                }
                else
                {
                    // Without sweeping, RI is taken from ZOB. An empty rectangle goes to UF, and
                    // the axis is laid out once over its own range.
                    currentAxisX.RI = m_viewXY.ZOB;
                    List<A.GH> listNormalTexts = new List<A.GH>(); // Temp buffer

                    m_rd.UF(RectangleF.Empty);

                    BHC(currentAxisX, viewMarginBottom,
                        m_viewXY.YOB.Height, 0, currentAxisX.m_dMinimum, currentAxisX.m_dMaximum,
                        bGridsOverData, bLogarithmicAxisX, bSubTickGrid, bDisplayRectangles,
                        true, ref listNormalTexts, ref viewAtPlotArea, ref axisTexts2);

                    if (listNormalTexts.Count > 0)
                        m_rd.SI(listNormalTexts);

                    if (0 < axisTexts2.Count)
                        m_viewXY.MOB.AddRange(axisTexts2);
                }

                // Style
                if (this.NQ)
                {
                    if (currentAxisX.m_title != null)
                        currentAxisX.m_title.m_enumVertAlign = this.GQ[iIndexAlignmentTitleX++];
                       
                    if (currentAxisX.m_units != null)
                       currentAxisX.m_units.m_enumVertAlign = this.HQ[iIndexAlignmentUnitsX++];

                    currentAxisX.m_enumLabelsPos = this.FQ[i];
                    currentAxisX.m_enumAlignment  = this.IQ[i];

                    if (currentAxisX.m_majorTickStyle != null)
                        currentAxisX.m_majorTickStyle.m_enumAlignment = this.JQ[iIndexAlignmentTicksMajorX++];
                    if (currentAxisX.m_minorTickStyle != null)
                        currentAxisX.m_minorTickStyle.m_enumAlignment = this.KQ[iIndexAlignmentTicksMinorX++];

                }
            } // (Int32 i = 0; i < LQ; i++)

            // After all axes, the rectangle returned by m_rd.VF is kept. An empty one is set while
            // the plot-area texts gathered from every axis go to SI in one call, and the kept
            // rectangle is then passed back to UF.
            RectangleF rectangleTextsClipReturn = m_rd.VF();
            m_rd.UF(RectangleF.Empty); ///axis textas clipping reset.
            if (0 < viewAtPlotArea.Count)
                m_rd.SI(viewAtPlotArea);

            m_rd.UF(rectangleTextsClipReturn);
            #endregion
        }
		#endregion // Methods
	}

	#endregion
}
