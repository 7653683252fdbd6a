/*
 * Computes axis geometry and draws axis decorations for the chart's XY view. It produces
 * horizontal tick segments for Y axes, filters point arrays by coordinate range, and picks a
 * label-thinning step from measured label sizes. It also draws the mini scale attached to a Y axis
 * and the X-axis grids. The mini scale appends its text to a caller-owned BatchTextDrawItem list
 * instead of drawing text itself, while bars and grid lines go straight to the renderer m_rd.
 * Static X grids are built once into draw data cached on the axis's triggering options and reused
 * on later calls while that field is not null.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting {
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable {

        /// <summary>
        /// Fills one horizontal tick segment into points[pointIndex] and points[pointIndex + 1], so
        /// the array must have room for both. The Y of both ends is the value mapped into
        /// graphTop..graphBottom by tgprl and rounded to an integer. With custom ticks off, the
        /// segment spans xLeft..xRight. With them on, its length is tickLengths[tickIndex], placed
        /// by the major tick alignment.
        /// </summary>
        private static void CalculateYTickPoints(
            int xLeft, 
            int xRight, 
            double[] tickLengths, 
            Arction.Wpf.Charting.Axes.AxisY axis, 
            float graphTop, 
            float graphBottom, 
            Arction.RenderingDefinitions.PointFloat[] points, 
            int pointIndex, 
            double value, 
            int tickIndex
        ) {
            points[pointIndex].Y = MathRoutines.RoundToInt((axis.tgprl(value, graphTop, graphBottom)));
            // Example with xLeft 10, xRight 50 and tick length 8: Near gives 42..50 against the
            // right edge, Center gives 26..34 around 30, and any other alignment gives 10..18 from
            // the left edge.
            if (axis.m_bCustomTicksEnabled) {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near) {
                    points[pointIndex].X = xRight - (float)tickLengths[tickIndex];
                    points[pointIndex + 1].X = xRight;
                }
                else
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                    float a = (xRight + xLeft) / 2f;
                    points[pointIndex].X = a - (float)tickLengths[tickIndex] / 2f;
                    points[pointIndex + 1].X = a + (float)tickLengths[tickIndex] / 2f;
                }
                else {
                    points[pointIndex].X = xLeft;
                    points[pointIndex + 1].X = xLeft + (float)tickLengths[tickIndex];
                }
            }
            else {
                // Without custom ticks the tick runs the full width, e.g. 10..50, and tickLengths
                // is not read.
                points[pointIndex].X = xLeft;
                points[pointIndex + 1].X = xRight;
            }
            // Copying the rounded Y keeps the segment exactly horizontal.
            points[pointIndex + 1].Y = points[pointIndex].Y;
        }
        /// <summary>
        /// Returns a new array holding the points whose Y lies within min..max inclusive, in their
        /// original order; the input array is not modified. Reversed bounds are swapped first, so
        /// (100, 20) filters the same as (20, 100). An empty input, or no matching point, yields an
        /// empty array.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] FilterPointsByYRange(
            Arction.RenderingDefinitions.PointFloat[] points, 
            float min, 
            float max
        ) {
            if (min > max) {
                float temp = max;
                max = min;
                min = temp;
            }
            // The result is allocated at full input size, filled from the front through j, then
            // trimmed to the j kept points.
            Arction.RenderingDefinitions.PointFloat[] result = new Arction.RenderingDefinitions.PointFloat[points.Length];
            int a = points.Length;
            int j = 0;
            for (int i = 0; i < a; i++) {
                if (min <= points[i].Y && points[i].Y <= max)
                    result[j++] = points[i];
            }
            System.Array.Resize(ref result, j);
            return result;
        }
        /// <summary>
        /// Same filtering as FilterPointsByYRange but tested on X: inclusive bounds, reversed
        /// bounds swapped, order kept, and a trimmed new array returned.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] FilterPointsByXRange(
            Arction.RenderingDefinitions.PointFloat[] points, 
            float min, 
            float max
        ) {
            if (min > max) {
                float temp = max;
                max = min;
                min = temp;
            }
            Arction.RenderingDefinitions.PointFloat[] result = new Arction.RenderingDefinitions.PointFloat[points.Length];
            int a = points.Length;
            int j = 0;
            for (int i = 0; i < a; i++) {
                if (min <= points[i].X && points[i].X <= max)
                    result[j++] = points[i];
            }
            System.Array.Resize(ref result, j);
            return result;
        }
        /// <summary>
        /// Returns how many tick values to advance between drawn labels so that the labels fit in
        /// availableSpace. It formats and measures the maximum, the minimum and each entry of
        /// values[0..valueCount), passing each size through fxpmi.nrfwk with the label angle.
        /// Through the ref parameters it reports the longest label text and the largest measured
        /// extent.
        /// </summary>
        private int CalculateLabelStep(
            Arction.Wpf.Charting.Axes.AxisBase axis, 
            double minimum, 
            double maximum, 
            string formatText, 
            string formatPattern, 
            double[] values, 
            int valueCount, 
            Arction.RenderingDefinitions.SharedFont font, 
            LightningChart.mvkdn measureText, 
            float availableSpace, 
            ref int maxTextLength, 
            ref int maxLabelSize
        ) {
            int result = 1;
            double value;
            string text;
            
            // When the maximum's text is non-empty, it sets both ref outputs outright. The
            // incoming ref values survive only if this text is empty.
            text = axis.FormatAxisValue(maximum, formatPattern, formatText, true);
            bool a = true;
            SharpDX.Vector2 sz = new SharpDX.Vector2(0, 1);
            
            if (!string.IsNullOrEmpty(text)) {
                maxTextLength = text.Length;

                // The minimum and maximum are measured with wtejf, while the loop below uses the
                // measureText delegate supplied by the caller.
                maxLabelSize = (int)System.Math.Ceiling(fxpmi.nrfwk((wtejf(text, font)), axis.m_dLabelsAngle, sz));
            }
            // The minimum's text, and every value after it, can only raise the two outputs.
            text = axis.FormatAxisValue(minimum, formatPattern, formatText, true);
            if (!string.IsNullOrEmpty(text)) {
                int l = System.Math.Max(maxLabelSize, 
                    (int)System.Math.Ceiling(
                        fxpmi.nrfwk(
                            (wtejf(text, font)), 
                            axis.m_dLabelsAngle, 
                            sz
                        )
                    )
                );
                if (maxLabelSize < l)
                    maxLabelSize = l;
                int b = text.Length;
                if (maxTextLength < b)
                    maxTextLength = b;
            }
            // Only the first valueCount entries of values are read.
            for (int i = 0; i < valueCount; i++) {
                value = values[i];
                text = axis.FormatAxisValue(value, formatPattern, formatText, true);
                if (!string.IsNullOrEmpty(text)) {
                    if (maxTextLength < text.Length)
                        maxTextLength = text.Length;
                    
                    int k = (int)System.Math.Ceiling(fxpmi.nrfwk(
                        (measureText(text, font)), axis.m_dLabelsAngle, sz));
                    
                    if (maxLabelSize < k)
                        maxLabelSize = k;
                }
            }
            if (a) {
                // j is how many labels of the largest size fit in the space plus 2 pixels, kept at
                // 1 or more. Example: availableSpace 198 and maxLabelSize 40 give j = 200 / 40 =
                // 5. With 12 values the step is then 12 / 5 + 1 = 3; with 5 or fewer values it
                // stays 1.
                int j = ((int)availableSpace + 2) / maxLabelSize;
                if (j < 1)
                    j = 1;
                if (j < valueCount)
                    result = (valueCount / j) + 1;
            }
            return result;
        }

        /// <summary>
        /// Draws the mini scale of a Y axis: a vertical bar for a Y span and/or a horizontal bar
        /// for a span of the first X axis, each with end caps and an optional label. Bars go
        /// straight to m_rd, label text and its shadow items are appended to textItems, and label
        /// backgrounds are drawn through dmwvx. The computed ranges, formats and positions are
        /// stored in yAxis.m_miniScale fields.
        /// </summary>
        private void RenderYAxisMiniScale(
            Arction.Wpf.Charting.Axes.AxisY yAxis, 
            float graphTop, 
            float graphBottom, 
            int offsetX, 
            int offsetY, 
            ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems
        ) {            
            // Without any X axis there is no horizontal range to size the scale from, so nothing
            // is drawn.
            if (this.m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count == 0)
                return;

            Arction.Wpf.Charting.Axes.AxisX axis = this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes[0] : null;

            // cjkpy and cjkpz hold what tfado returns for the preferred width on the first X axis
            // and the preferred height on this Y axis. The Y value is made positive just below.
            yAxis.m_miniScale.cjkpy = this.m_viewXY.tfado(axis, (int)yAxis.m_miniScale.m_preferredSize.m_dWidth, 0, -1, -1);
            yAxis.m_miniScale.cjkpz = this.m_viewXY.tfado(yAxis, 0, (int)yAxis.m_miniScale.m_preferredSize.m_dHeight, -1, -1);

            if (yAxis.m_miniScale.cjkpz < 0)
                yAxis.m_miniScale.cjkpz = -yAxis.m_miniScale.cjkpz;


            // Each range is rounded by CalculateUserFriendlyScaleRange, which also outputs the
            // number format used later for the label text.
            yAxis.m_miniScale.cjkqa = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(yAxis.m_miniScale.cjkpy, out yAxis.m_miniScale.cjkqc);
            yAxis.m_miniScale.cjkqb = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(yAxis.m_miniScale.cjkpz, out yAxis.m_miniScale.cjkqd);
            // The drawn size is the preferred size scaled by the rounded range over the raw range.
            // Example: a raw range of 7.3 rounded to 5, with a preferred width of 100, gives
            // round(5 / 7.3 * 100) = 68 pixels.
            int miniScaleWidth = (int)System.Math.Round((yAxis.m_miniScale.cjkqa / yAxis.m_miniScale.cjkpy) * yAxis.m_miniScale.m_preferredSize.m_dWidth);
            int miniScaleHeight = (int)System.Math.Round((yAxis.m_miniScale.cjkqb / yAxis.m_miniScale.cjkpz) * yAxis.m_miniScale.m_preferredSize.m_dHeight);
            //Get the miniscale location of x and y axis           
            if (miniScaleWidth < 0)
                miniScaleWidth = -miniScaleWidth;
            if (miniScaleHeight < 0)
                miniScaleHeight = -miniScaleHeight;
            int x = 0;
            float y = 0;
            // Left anchors at m_iMarginLeft, Center at the midpoint of m_iMarginLeft and wtefr -
            // m_iMarginRight, and Right at wtefr - m_iMarginRight, each plus the configured
            // offset. Center and Right subtract the scale width, or half of it, so the scale sits
            // on its anchor. If no alignment matches, x stays 0.
            if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                x = this.m_viewXY.m_iMarginLeft + yAxis.m_miniScale.m_offset.m_iX;
            else
                if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                x = (this.m_viewXY.m_iMarginLeft + this.wtefr - this.m_viewXY.m_iMarginRight) / 2 + yAxis.m_miniScale.m_offset.m_iX - miniScaleWidth / 2;
            else
                if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                x = this.wtefr - this.m_viewXY.m_iMarginRight + yAxis.m_miniScale.m_offset.m_iX - miniScaleWidth;

            // Vertical placement works the same way between graphTop and graphBottom. If no
            // alignment matches, y stays 0.
            if (yAxis.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
                y = graphTop + yAxis.m_miniScale.m_offset.m_iY;
            else
                if (yAxis.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
                y = (graphTop + graphBottom) / 2f + yAxis.m_miniScale.m_offset.m_iY - miniScaleHeight / 2;
            else
                if (yAxis.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
                y = graphBottom + yAxis.m_miniScale.m_offset.m_iY - miniScaleHeight;
            // The caller's offsets are added after alignment, so they shift the whole scale
            // including its labels.
            x += offsetX;
            y += offsetY;
            // The final position is passed to cuikh and tgprj, and their outputs are kept in cjkqe
            // and cjkqf.
            axis.cuikh(x, out yAxis.m_miniScale.cjkqe, false);
            yAxis.tgprj(y, out yAxis.m_miniScale.cjkqf);
            // num1 is the 1-pixel depth of every end cap, and num2 is the overhang on each side of
            // the bar. A full cap is therefore the bar thickness + 4 wide. Example: a bar of 3
            // gives caps 7 wide starting at x - 3 + 1 = x - 2, overhanging the bar by 2 on each
            // side.
            int num1 = 1;
            int num2 = 2;
            int thickness = yAxis.m_miniScale.m_iThickness + 2 * num2;
            if (yAxis.m_miniScale.m_bShowY) {
                // A logarithmic Y axis only gets an InvalidLogAxisOperation information message
                // through dmwob; no Y bar or Y label is drawn.
                if (yAxis.m_scaleType == ScaleType.Logarithmic) {
                    this.dmwob(
                        MessageSeverity.Information, 
                        MessageType.InvalidLogAxisOperation, 
                        this, 
                        fxpqt.yfrbm(4755), 
                        "", 
                        false, 
                        null
                    );
                }
                else {
                    // The vertical bar starts below the 1-pixel top cap. In Center direction it is
                    // one more pixel shorter.
                    int height = miniScaleHeight - num1;
                    if (yAxis.m_miniScale.m_enumDirection == VerticalDirection.Center)
                        height -= num1;
                    m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(x, y + num1, yAxis.m_miniScale.m_iThickness, height)), yAxis.m_miniScale.cjkkl);
                    m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(x - thickness / 2 + yAxis.m_miniScale.m_iThickness / 2, y, thickness, num1)), yAxis.m_miniScale.cjkkl);
                    // The bottom cap is only num2 pixels wide when the X bar is shown and the
                    // direction is not Center. Otherwise it gets the full cap width.
                    int thc = num2;
                    if (!yAxis.m_miniScale.m_bShowX || yAxis.m_miniScale.Direction == VerticalDirection.Center)
                        thc = thickness;
                    m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(x - thickness / 2 + yAxis.m_miniScale.m_iThickness / 2, y + miniScaleHeight - num1, thc, num1)), yAxis.m_miniScale.cjkkl);
                    if (yAxis.m_miniScale.m_labelY.m_bVisible) {
                        // The label is the rounded Y range in its computed format, then a
                        // separator string from fxpqt.yfrbm, then the Y axis units title.
                        string miniScaleText = yAxis.m_miniScale.cjkqb.ToString(yAxis.m_miniScale.cjkqd) + fxpqt.yfrbm(4435) + yAxis.m_units.m_strTitleText;
                        Alignment miniScaleTextAlignVert = Alignment.Center;
                        Alignment miniScaleTextAlignHorz = Alignment.Near;
                        // The label anchor sits m_iDistance to the left of the bar, with Near
                        // horizontal text alignment.
                        int miniScaleTextX = x - yAxis.m_miniScale.m_labelY.m_iDistance;
                        float miniScaleTextY = 0;
                        // The label's alignment maps inversely to the text alignment. Near anchors
                        // at the top of the bar with text aligned Far, Far anchors at the bottom
                        // with text aligned Near, and Center uses the middle.
                        if (yAxis.m_miniScale.m_labelY.m_enumAlign == Alignment.Near) {
                            miniScaleTextAlignVert = Alignment.Far;
                            miniScaleTextY = y;
                        }
                        else
                            if (yAxis.m_miniScale.m_labelY.m_enumAlign == Alignment.Center) {
                            miniScaleTextAlignVert = Alignment.Center;
                            miniScaleTextY = y + miniScaleHeight / 2;
                        }
                        else
                            if (yAxis.m_miniScale.m_labelY.m_enumAlign == Alignment.Far) {
                            miniScaleTextAlignVert = Alignment.Near;
                            miniScaleTextY = y + miniScaleHeight;
                        }

                        Arction.RenderingDefinitions.SharedFont cjkkm = yAxis.m_miniScale.m_labelY.cjkkm;
                        Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(yAxis.m_miniScale.m_labelY, null, miniScaleText, 
                            new Arction.RenderingDefinitions.PointFloat(miniScaleTextX, miniScaleTextY), 
                            cjkkm, yAxis.m_miniScale.m_labelY.cjkkl, miniScaleTextAlignHorz, miniScaleTextAlignVert, yAxis.m_miniScale.m_labelY.m_dAngle, 
                            ref yAxis.m_miniScale.m_labelY.cjkzk);
                        // Shadow items are added before the label item, so they come first in the
                        // batch.
                        textItems.AddRange(yAxis.m_miniScale.m_labelY.m_shadow.gwxpa(item));
                        textItems.Add(item);
                        // The label is measured with wtejf and the size is stored in cjkzk. The
                        // background rectangle has that size and is centered on the point dmwph
                        // returns for the item.
                        yAxis.m_miniScale.m_labelY.cjkzk = this.wtejf(miniScaleText, cjkkm);
                        Arction.RenderingDefinitions.PointFloat pt = this.dmwph(item, this.wtejf);
                        Arction.RenderingDefinitions.RectangleRD labelRect = new Arction.RenderingDefinitions.RectangleRD(
                            pt.X - yAxis.m_miniScale.m_labelY.cjkzk.Width / 2, 
                            pt.Y - yAxis.m_miniScale.m_labelY.cjkzk.Height / 2, 
                            yAxis.m_miniScale.m_labelY.cjkzk.Width, 
                            yAxis.m_miniScale.m_labelY.cjkzk.Height
                            );
                        // The background fill and border are drawn rotated by the label angle
                        // around the rectangle's center (0.5, 0.5).
                        this.dmwvx(labelRect, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), 
                            yAxis.m_miniScale.m_labelY.m_fill, 
                            false, 
                            Arction.RenderingDefinitions.RectangleRD.Empty, 
                            yAxis.m_miniScale.m_labelY.m_dAngle, 
                            yAxis.m_miniScale.m_labelY.m_border.m_style, 
                            (float)yAxis.m_miniScale.m_labelY.m_border.m_dWidth, 
                            yAxis.m_miniScale.m_labelY.m_border.cjkkf, 
                            yAxis.m_miniScale.m_labelY.m_border.cjkkg, 
                            false
                            );
                    }
                }
            }
            // The X bar needs a linear first X axis; a logarithmic one only reports a message, as
            // in the Y case.
            if (yAxis.m_miniScale.m_bShowX) {
                if (axis.m_scaleType == ScaleType.Logarithmic) {
                    this.dmwob(
                        MessageSeverity.Information, 
                        MessageType.InvalidLogAxisOperation, 
                        this, 
                        fxpqt.yfrbm(4433), 
                        "", 
                        false, 
                        null
                    );
                }
                else {
                    //draw x axis mini scale
                    float xLineY = y;
                    // The X bar's vertical position follows the direction. It runs through the
                    // middle when the direction is Center and the Y bar is shown, along the bottom
                    // for Up, and along the top y otherwise. The left cap is skipped only in the
                    // middle case.
                    bool bCentered = true;
                    if (yAxis.m_miniScale.m_enumDirection == VerticalDirection.Center && yAxis.m_miniScale.m_bShowY) {
                        xLineY = y + miniScaleHeight / 2 - yAxis.m_miniScale.m_iThickness / 2;
                        bCentered = false;
                    }
                    else
                        if (yAxis.m_miniScale.m_enumDirection == VerticalDirection.Up)
                        xLineY = y + miniScaleHeight - yAxis.m_miniScale.m_iThickness;

                    // With the Y bar shown, the X bar starts just right of it and the left cap is
                    // a 2-pixel stub at the bottom of the scale. Without it, the bar runs between
                    // two 1-pixel caps, and the left cap is full width and centered on the bar.
                    int width = miniScaleWidth - yAxis.m_miniScale.m_iThickness - num1;

                    int xLineOffsetX = x + yAxis.m_miniScale.m_iThickness;
                    float xLineLeftEndHeight = y + miniScaleHeight;
                    int left_end_thickness = num2;
                    if (!yAxis.m_miniScale.m_bShowY) {
                        xLineOffsetX = x + num1;
                        width = miniScaleWidth - 2 * num1;
                        xLineLeftEndHeight = xLineY - thickness / 2 + yAxis.m_miniScale.m_iThickness / 2;
                        left_end_thickness = thickness;
                    }
                    //line
                    m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(xLineOffsetX, xLineY, width, yAxis.m_miniScale.m_iThickness)), yAxis.m_miniScale.cjkkl);
                    if (bCentered)
                        m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(x, xLineLeftEndHeight, num1, left_end_thickness)), yAxis.m_miniScale.cjkkl);
                    //right end
                    m_rd.DrawRect((new Arction.RenderingDefinitions.RectangleRD(x + miniScaleWidth - num1, xLineY - thickness / 2 + yAxis.m_miniScale.m_iThickness / 2, num1, thickness)), yAxis.m_miniScale.cjkkl);
                    //x axis mini scale text
                    if (yAxis.m_miniScale.m_labelX.m_bVisible) {
                        // The X label combines the rounded X range in its format, the same
                        // separator and the X axis units title.
                        string miniScaleTextX = yAxis.m_miniScale.cjkqa.ToString(yAxis.m_miniScale.cjkqc) + fxpqt.yfrbm(4435) + axis.m_units.m_strTitleText;

                        // The label's alignment is passed straight through as the vertical text
                        // alignment, and the text is centered over the scale's width.
                        Alignment miniScaleTextXAlignVert = yAxis.m_miniScale.m_labelX.m_enumAlign;
                        Alignment miniScaleTextXAlignHorz = Alignment.Center;
                        int miniScaleTextXX = x + miniScaleWidth / 2;
                        float miniScaleTextXY = 0;
                        // Near places the anchor m_iDistance above the bar, Center at the bar's
                        // middle, and Far m_iDistance below its lower edge.
                        if (yAxis.m_miniScale.m_labelX.m_enumAlign == Alignment.Near) {                            
                            miniScaleTextXY = xLineY - yAxis.m_miniScale.m_labelX.m_iDistance;
                        }
                        else
                            if (yAxis.m_miniScale.m_labelX.m_enumAlign == Alignment.Center) {                            
                            miniScaleTextXY = xLineY + yAxis.m_miniScale.m_iThickness / 2;
                        }
                        else
                            if (yAxis.m_miniScale.m_labelX.m_enumAlign == Alignment.Far) {                            
                            miniScaleTextXY = xLineY + yAxis.m_miniScale.m_iThickness + yAxis.m_miniScale.m_labelX.m_iDistance;
                        }
                        Arction.RenderingDefinitions.SharedFont cjkkm = yAxis.m_miniScale.m_labelX.cjkkm;
                        Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(yAxis.m_miniScale.m_labelX, null, miniScaleTextX, 
                            new Arction.RenderingDefinitions.PointFloat(miniScaleTextXX, miniScaleTextXY)
                            , cjkkm, yAxis.m_miniScale.m_labelX.cjkkl, miniScaleTextXAlignHorz, miniScaleTextXAlignVert, yAxis.m_miniScale.m_labelX.m_dAngle, 
                            ref yAxis.m_miniScale.m_labelX.cjkzk);
                        // Shadows, measurement and the background follow the same steps as for the
                        // Y label.
                        textItems.AddRange(yAxis.m_miniScale.m_labelX.m_shadow.gwxpa(item));
                        textItems.Add(item);
                        yAxis.m_miniScale.m_labelX.cjkzk = this.wtejf(miniScaleTextX, cjkkm);
                        Arction.RenderingDefinitions.PointFloat pt = this.dmwph(item, this.wtejf);
                        Arction.RenderingDefinitions.RectangleRD labelRect = new Arction.RenderingDefinitions.RectangleRD(
                            pt.X - yAxis.m_miniScale.m_labelX.cjkzk.Width / 2, 
                            pt.Y - yAxis.m_miniScale.m_labelX.cjkzk.Height / 2, 
                            yAxis.m_miniScale.m_labelX.cjkzk.Width, 
                            yAxis.m_miniScale.m_labelX.cjkzk.Height
                            );
                        this.dmwvx(labelRect, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), 
                            yAxis.m_miniScale.m_labelX.m_fill, 
                            false, 
                            Arction.RenderingDefinitions.RectangleRD.Empty, 
                            yAxis.m_miniScale.m_labelX.m_dAngle, 
                            yAxis.m_miniScale.m_labelX.m_border.m_style, 
                            (float)yAxis.m_miniScale.m_labelX.m_border.m_dWidth, 
                            yAxis.m_miniScale.m_labelX.m_border.cjkkf, 
                            yAxis.m_miniScale.m_labelX.m_border.cjkkg, 
                            false
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Draws the major grid lines of an X axis over areaLeft..areaRight by calling dmwwr with
        /// label rendering off and grid rendering on. The vertical span starts at the top margin
        /// and has the height cjkro.Height. Returns at once if the grid is missing or hidden.
        /// </summary>
        private void RenderXAxisMajorGrid(
            Arction.Wpf.Charting.Axes.AxisX axis, 
            int areaLeft, 
            int areaRight, 
            double minimum, 
            double maximum, 
            int areaIndex, 
            fxplx clipArea
        ) {
            if (axis.m_majorGrid == null || !axis.m_majorGrid.m_bVisible)
                return;
            bool renderLabels = false;
            bool renderGrid = true;
            // These lists are only passed by ref to dmwwr, since labels are not requested here.
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems1 = null;
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems2 = null;
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems3 = null;

            m_rd.EnableAntiAlias(true);
            m_rd.EnableAntiAlias(false);
            this.dmwwr(axis, areaLeft, areaRight, this.m_viewXY.m_iMarginTop, this.m_viewXY.cjkro.Height, areaIndex, minimum, maximum, false, false, renderLabels, renderGrid, false, ref textItems1, ref textItems2, ref textItems3, clipArea);
            // When a clip area with a non-negative jrduk is given, the axis's cjlzh and cjlzj draw
            // data are disposed and set to null after drawing.
            if (clipArea != null && 0 <= clipArea.jrduk) {
                if (axis.cjlzh != null)
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref axis.cjlzh);
                if (axis.cjlzj != null)
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref axis.cjlzj);
            }
        }

        /// <summary>
        /// Draws the static minor X grid: vertical lines evenly spaced between the left margin and
        /// wtefr minus the right margin. The lines are built once into axis.m_triggering.cjkmz and
        /// reused while that field is not null. When cjlzr.nwegk holds clip areas, drawing is
        /// limited through the stencil.
        /// </summary>
        private void RenderStaticXMinorGrid(
            Arction.Wpf.Charting.Axes.AxisX axis
        ) {
            if (axis.m_triggering.cjkmz == null) {
                // The line count is major divisions times minor divisions plus one, so both ends
                // of the span get a line. Example: 4 major and 5 minor divisions give 21 lines, 42
                // points, and a spacing of one twentieth of the span. Fewer than 2 lines returns
                // before anything is built or drawn.
                int divisionCount = (int)(axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axis.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
                if (divisionCount < 2)
                    return;

                // Each line uses two points with the same X. Only X is filled here; Y stays zero
                // when the array goes to dmwzh with the minor grid options.
                int pointCount = divisionCount * 2;
                Arction.RenderingDefinitions.PointFloat[] minors = new Arction.RenderingDefinitions.PointFloat[pointCount];
                float a = this.m_viewXY.m_iMarginLeft;
                float sectionWidth = (this.wtefr - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft) / (float)(divisionCount - 1);
                for (int j = 0; j < pointCount; j += 2) {
                    // Because j advances by 2, j * sectionWidth / 2 equals the line number times
                    // the spacing.
                    float lineX = a + j * sectionWidth / 2;
                    minors[j].X = lineX;
                    minors[j + 1].X = lineX;
                }
                this.m_rd.MakeLineDrawData(ref axis.m_triggering.cjkmz, this.dmwzh(minors, true, axis.m_triggering.m_staticXGridMinorOptions), true, 1f, unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1, 0, axis.m_triggering.m_staticXGridMinorOptions.cjkkl.ToArgb(), 0, true, false);
            }
            bool stencilEnabled = false;
            // Each clip rectangle is written to the stencil through temporary draw data that is
            // disposed right after use. The stencil is disabled once the grid has been drawn.
            if (axis.cjlzr.nwegk != null && 0 < axis.cjlzr.nwegk.Count) {
                stencilEnabled = true;
                foreach (fxplx clipArea in axis.cjlzr.nwegk) {
                    Arction.RenderingEngine.DrawData stencilData = m_rd.MakeRectangleRotatedDrawData(clipArea.jrdul, 0, Arction.RenderingDefinitions.ColorRD.White);
                    m_rd.DrawDataAsStencil(stencilData);
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                }
            }
            this.m_rd.DrawWithDrawData(axis.m_triggering.cjkmz);
            if (stencilEnabled)
                this.m_rd.DisableStencil();
        }

        /// <summary>
        /// Draws the static major X grid the same way as the minor grid, but with m_uiDivCount + 1
        /// lines cached in axis.m_triggering.cjkna and with no stencil clipping.
        /// </summary>
        private void RenderStaticXMajorGrid(
            Arction.Wpf.Charting.Axes.AxisX axis
        ) {                      
            if (axis.m_triggering.cjkna == null) {
                // Example: 4 divisions give 5 lines, at the left margin, at each quarter of the
                // span, and at the right end.
                int divisionCount = (int)axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
                if (divisionCount < 2)
                    return;

                int pointCount = divisionCount * 2;
                Arction.RenderingDefinitions.PointFloat[] minors = new Arction.RenderingDefinitions.PointFloat[pointCount];
                float a = this.m_viewXY.m_iMarginLeft;
                float lineX;
                float sectionWidth = (this.wtefr - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft) / (float)(divisionCount - 1);
                for (int j = 0; j < pointCount; j += 2) {
                    lineX = a + j * sectionWidth / 2;
                    minors[j].X = lineX;
                    minors[j + 1].X = lineX;
                }
                this.m_rd.MakeLineDrawData(ref axis.m_triggering.cjkna, this.dmwzh(minors, true, axis.m_triggering.m_staticXGridMajorOptions), true, 1f, unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1, 0, axis.m_triggering.m_staticXGridMajorOptions.cjkkl.ToArgb(), 0, true, false);
            }
            this.m_rd.DrawWithDrawData(axis.m_triggering.cjkna);
        }

    }
}
