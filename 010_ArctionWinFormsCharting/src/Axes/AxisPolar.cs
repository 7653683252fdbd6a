/*
 * Builds the renderer draw data for a polar view's grid circles and its amplitude axis: the axis
 * line, major and minor ticks, labels and the rectangles of the two scale nibs. BuildRadialGrid
 * clears and refills the major and minor circle lists, then calls RebuildAngularGrid.
 * RebuildAmplitudeAxis disposes its old draw data and updates the calculated axis height. It then
 * lays out the geometry along +X from m_drawCenter and rotates every point by
 * m_dAmplitudeAxisRenderedAngleRad. Both methods share m_dAngleLineLength (used as the plot
 * diameter), the inner circle percentage and the division counts. GetLabelStringFormat picks a
 * label format from the major step when auto-formatting is on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Axes
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Polar axis class.")]
    public partial class AxisPolar : AxisPolarBase
    {
        public AxisPolar(Arction.WinForms.Charting.Views.ViewPolar.ViewPolar owner)
            : base(owner)
        {
        }
        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        public AxisPolar()
        {
        }

        /// <summary>
        /// Clears and rebuilds the grid circles, then calls RebuildAngularGrid. The early returns
        /// below skip that call.
        /// </summary>
        internal void BuildRadialGrid()
        {

            // Bails out before anything is cleared if the chart or its renderer is not usable.
            if (CheckIfInvalidRefAndComplain(m_PolarView) ||
                CheckIfInvalidRefAndComplain(m_PolarView.m_rd))
            { return; }

            // The old lists are emptied and set to null, so after an early return below, both grid
            // lists stay null.
            ExtensionsClass.DeleteAllFromList<DrawData>(m_radialGridDrawData);
            m_radialGridDrawData = null;

            ExtensionsClass.DeleteAllFromList<DrawData>(m_decimalGridDrawData);
            m_decimalGridDrawData = null;


            // m_dAngleLineLength acts as the plot's diameter: each circle below gets half of a
            // length as its radius.
            double dFullAngle = m_dAngleLineLength;
            if (m_bVisible == false)
            {
                return;
            }
            if (dFullAngle < 1)
            {
                return;
            }



            // Without a visible major grid no circles are made, not even minor ones, but
            // RebuildAngularGrid still runs.
            if (m_majorGrid != null &&
                m_majorGrid.m_bVisible == true)
            {

                m_radialGridDrawData = new System.Collections.Generic.List<DrawData>();
                m_decimalGridDrawData = new System.Collections.Generic.List<DrawData>();


                // Diameter step between major circles across the ring outside the inner circle.
                // For example, a length of 200 with a 10 percent inner circle and 4 divisions
                // gives (200 - 20) / 4 = 45.
                double dAngleGrid1Deg = (m_dAngleLineLength - m_innerCircleRadiusPercentage * m_dAngleLineLength / 100.0) / m_iGridDivCount;

                // draw concentric circles
                for (int i = 0; i < m_iGridDivCount; i++)
                {                    
                    PointFloat[] vecGrid = null;                    

                    RectangleF dummy1 = new RectangleF();
                    object dummy2 = null;

                    // Start angle 0 and end angle 2π give a full circle. With the example above,
                    // the radii are 100, 77.5, 55 and 32.5. The inner circle's own radius of 10 is
                    // not drawn by this loop.
                    m_PolarView.m_rd.MakeArcSectorDrawData(
                        m_drawCenter, 0, 2 * Math.PI, 0, 0, (m_dAngleLineLength - i * dAngleGrid1Deg) / 2, m_majorGrid.m_color, m_majorGrid.m_color, m_majorGrid.m_fLineWidth,
                        false, ExtensionsClass.ToLinePattern(m_majorGrid.Pattern), m_majorGrid.m_iPatternScale, ref vecGrid, ref dummy1, ref dummy2);

                    // The renderer returns the built draw data through the last ref argument. The
                    // other ref outputs are not used.
                    m_radialGridDrawData.Add((DrawData)dummy2);                    

                    // minor
                    if (m_minorGrid != null && m_minorGrid.m_bVisible == true)
                    {

                        // Each major gap is split into m_iMinorDivCount parts. Starting iMinor at
                        // 1 skips the part that would coincide with the major circle just drawn.
                        double dAngleGridMinor = (double)dAngleGrid1Deg / m_iMinorDivCount;

                        for (int iMinor = 1; iMinor < m_iMinorDivCount; iMinor++)
                        {
                            double dAngleGridMinorNow = m_dAngleLineLength - i * dAngleGrid1Deg - iMinor * dAngleGridMinor;
                            // Stops before a zero or negative diameter is requested.
                            if (dAngleGridMinorNow <= 0)
                            {
                                break;
                            }

                            PointFloat[] vecGridMinor = null;
                            RectangleF dummyMinor1 = new RectangleF();
                            object dummyMinor2 = null;
                            
                            m_PolarView.m_rd.MakeArcSectorDrawData(m_drawCenter, 0, 2 * Math.PI, 0, 0, dAngleGridMinorNow / 2, m_minorGrid.m_color, m_minorGrid.m_color, m_minorGrid.m_fLineWidth,
                                false, ExtensionsClass.ToLinePattern(m_minorGrid.Pattern), m_minorGrid.m_iPatternScale, ref vecGridMinor, ref dummyMinor1, ref dummyMinor2);
                            m_decimalGridDrawData.Add((DrawData)dummyMinor2);

                        }                       
                    }                   
                }

            }

            RebuildAngularGrid();

        }
        /// <summary>
        /// Sums outer margin, label height, major tick length (when there is a tick style), axis
        /// thickness and inner margin, then doubles the sum.
        /// </summary>
        internal void UpdateAxisHeight(float max_text_height)
        {
            if (m_majorTickStyle != null)
            {
                m_fCalculatedHeight = (m_iMarginOuter + max_text_height + m_majorTickStyle.m_iLineLength  + m_iAxisThickness + m_iMarginInner) * 2;
            }
            else
            {
                m_fCalculatedHeight = (m_iMarginOuter + max_text_height + m_iAxisThickness + m_iMarginInner) * 2;
            }

        }

        /// <summary>
        /// Rebuilds the amplitude axis line, its tick draw data, its label items and the scale nib
        /// rectangles, all in rendered coordinates.
        /// </summary>
        internal virtual void RebuildAmplitudeAxis()
        {
            // Old draw data is released first, so an early return below leaves these fields null
            // rather than stale.
            DrawData.DisposeAndNull(ref this.m_amplitudeAxisDrawData);
            DrawData.DisposeAndNull(ref this.m_amplitudeMajorTickDrawData);
            DrawData.DisposeAndNull(ref this.m_amplitudeMinorTickDrawData);

            if (CheckIfInvalidRefAndComplain(m_PolarView) ||
                CheckIfInvalidRefAndComplain(m_View))
            {
                return;
            }

            // The height of a fixed sample string in the label font sets the text height used for
            // the axis height and is kept in m_rectTextMeasured.
            m_rectTextMeasured = (RectangleF)this.m_PolarView.MeasureString(A.HM.C(38545), m_labelsFont);

            // The height is updated before the visibility check, so it is refreshed even when the
            // axis is hidden.
            this.UpdateAxisHeight(m_rectTextMeasured.Height);


            double dAmplitudeLen = m_dAngleLineLength;
            if (m_bVisible == false || dAmplitudeLen < 1)
            {
                return;
            }

            // The tick arrays hold point pairs, one pair per tick segment. There are
            // m_iGridDivCount + 1 major ticks and m_iMinorDivCount - 1 minor ticks in each of the
            // m_iGridDivCount gaps.
            PointFloat[] vecAxisLine = new PointFloat[2];
            PointFloat[] vecTicksMajor = new PointFloat[(m_iGridDivCount + 1) * 2];
            PointFloat[] vecTicksMinor = new PointFloat[m_iGridDivCount * (m_iMinorDivCount - 1) * 2];
            double dAmplitudeLenOfAmplitudes = m_dMaxAmplitude - m_dMinAmplitude;
            // The inner circle radius is the percentage of the diameter, halved. The axis runs
            // from there to the outer radius. For example, a diameter of 200 at 10 percent gives
            // radius 10 and axis length 90.
            double dInnerCircleR = dAmplitudeLen * m_innerCircleRadiusPercentage / 200.0;
            double dAmplitudeAxisLen = dAmplitudeLen / 2 - dInnerCircleR;

            // Update rectangle of axis.
            double dAmplitudeTickMajorDist = dAmplitudeAxisLen / this.m_iGridDivCount;
            // Value covered by one major step. For example, amplitudes 0 to 100 with 4 divisions
            // give 25, matched by a 22.5 pixel step in the example above.
            double dAmplitudikMajorStepDist = dAmplitudeLenOfAmplitudes / this.m_iGridDivCount;//Axis lenght of amplitudes / major div count.

            // The axis is first laid out horizontally to the right of the center. It is rotated
            // into place below.
            vecAxisLine[0] = new PointFloat((float)(m_drawCenter.X + dInnerCircleR), m_drawCenter.Y);
            vecAxisLine[1] = new PointFloat((float)(m_drawCenter.X + dInnerCircleR + dAmplitudeAxisLen), m_drawCenter.Y);

            // The rectangle's X is offset by half the axis length from the line start, and only
            // its top-left corner is rotated, while its width and height stay unrotated.
            this.m_rectAxisLine =
                new RectangleF(vecAxisLine[0].X + (float)dAmplitudeAxisLen / 2,
                    vecAxisLine[0].Y, (float)dAmplitudeAxisLen, this.m_iAxisThickness);

            //Rotate with cursor angle            
            double dRotAngle = m_dAmplitudeAxisRenderedAngleRad;


            //Create a top left point of rect and rotate with rotation.
            PointFloat locRect = new PointFloat(this.m_rectAxisLine.X , this.m_rectAxisLine.Y);

            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref locRect, dRotAngle);
            m_rectAxisLine.Location = new PointF(locRect.X, locRect.Y);

            // The nib rectangles are computed from the still unrotated line ends. That is why
            // vecAxisLine itself is rotated only after them.
            float widthNib = this.m_scaleNib.m_size.Width;
            float heightNib = this.m_scaleNib.m_size.Height;


            //Create a top left point of scale nib and rotate.
            PointFloat locMax = new PointFloat(vecAxisLine[0].X + widthNib / 2, vecAxisLine[0].Y + heightNib / 2 - 2);
            // locMax sits at the inner end of the line and locMin at the outer end. The
            // assignments below swap them depending on the reversed flag.
            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref locMax, dRotAngle);
            RectangleF rectMax = new RectangleF(locMax.X, locMax.Y, widthNib, heightNib);

            PointFloat locMin = new PointFloat(vecAxisLine[1].X - widthNib / 2, vecAxisLine[1].Y + heightNib / 2 - 2);
            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref locMin, dRotAngle);
            RectangleF rectMin = new RectangleF(locMin.X, locMin.Y, widthNib, heightNib);

            // When not reversed, the maximum nib is the outer rectangle and the minimum nib is the
            // inner one. This matches labels running from m_dMinAmplitude at the inner end
            // outward.
            if (this.m_bAmplitudeReversed == true)
            {
                m_rectScaleNibMax = rectMax;
            }
            else
            {
                m_rectScaleNibMax = rectMin;
            }
            if (this.m_bAmplitudeReversed == true)
            {
                m_rectScaleNibMin = rectMin;
            }
            else
            {
                m_rectScaleNibMin = rectMax;
            }


            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecAxisLine[0], dRotAngle);
            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecAxisLine[1], dRotAngle);

            // Stores the rendered axis angle in degrees for the scale nibs.
            this.m_dAngleScaleNib = MathRoutines.RadiansAsDegrees(dRotAngle);
            int iAmplitudeCounter = 0;


            // Label items from the previous build are cleared even if no labels are added this
            // time.
            ExtensionsClass.DeleteAllFromList<BatchTextDrawItem>(m_arrAmplitudeLabelDrawData);
            
            float tick_major_x = 0;
            float tick_major_y = 0;

            // Half a step of slack keeps the last label when repeated addition of the step drifts
            // slightly above the maximum. For example, 0, 25, 50, 75 and 100 all pass 100 ≤ 112.5.
            // The counter bound below also caps the loop at m_iGridDivCount + 1 passes.
            double major_loop_add = m_dMaxAmplitude + dAmplitudikMajorStepDist / 2;
            int length = vecTicksMajor.Length;

            double dDistanceFromAxisToTextCenter = 0;
            double dTickMajorAlignmentVertical = 0;
            // Sign that places labels on the far side of the ticks. It stays -1 unless the major
            // ticks are Near-aligned.
            float dAlignmentSign = -1;
            if(m_majorTickStyle != null)
            {
                dTickMajorAlignmentVertical = m_majorTickStyle.m_iLineLength;
                // Sets where each tick starts relative to the axis line. Near starts half an axis
                // thickness off the line and flips the labels to the other side. Far moves the
                // start back by the tick length plus half a thickness. Center puts the tick's
                // midpoint on the line.
                switch (m_majorTickStyle.m_enumAlignment)
                {
                    case Alignment.Near:
                        dDistanceFromAxisToTextCenter = -(m_iAxisThickness / 2);
                        dAlignmentSign = 1;
                        break;
                    case Alignment.Far:
                        dDistanceFromAxisToTextCenter = dTickMajorAlignmentVertical + (m_iAxisThickness / 2);
                        break;
                    case Alignment.Center:
                        dDistanceFromAxisToTextCenter = dTickMajorAlignmentVertical / 2;
                        break;
                    default:
                        break;
                }
            }

            double dDistanceFromAxisToTextCenterMinor = 0;
            double dTickMinorAlignmentVertical = 0;
            // Minor ticks use the same placement rules with their own line length, but they never
            // change the label side.
            if (m_minorTickStyle != null)
            {
                dTickMinorAlignmentVertical = m_minorTickStyle.m_iLineLength;
                switch (m_minorTickStyle.m_enumAlignment)
                {
                    case Alignment.Near:
                        dDistanceFromAxisToTextCenterMinor += -(m_iAxisThickness / 2);
                        break;
                    case Alignment.Far:
                        dDistanceFromAxisToTextCenterMinor += dTickMinorAlignmentVertical + (m_iAxisThickness / 2);
                        break;
                    case Alignment.Center:
                        dDistanceFromAxisToTextCenterMinor += dTickMinorAlignmentVertical / 2;
                        break;
                    default:
                        break;
                }
            }

            // Visible view area that rotated labels are kept inside.
            RectangleF boundsVisible = m_View.m_rectView;

            //Draw major ticks and labels.
            if ((m_majorTickStyle != null &&
                m_majorTickStyle.m_bVisible == true) ||
                m_bAmplitudeLabelsVisible == true)
            {

                int iMinorTickCounter = 0;
                // Pixel gap between minor ticks: the major step divided by m_iMinorDivCount.
                float fMinorStep = (float)dAmplitudeTickMajorDist / this.m_iMinorDivCount;
                string sAmplitudeLabelFormat = A.HM.C(12287);
                // Auto-formatting derives the number format from the major step. Otherwise the
                // default format is used, and the ValueToString handler below may replace the
                // text.
                if (m_bAmplitudeLabelsVisible == true && m_bAutoFormatLabels == true)
                {
                    sAmplitudeLabelFormat = GetLabelStringFormat(dAmplitudikMajorStepDist);
                }



                for (double dAmplitudeNow = m_dMinAmplitude; dAmplitudeNow <= major_loop_add && iAmplitudeCounter * 2 < length;)
                {


                    // lineAxisToStart walks inward from the outer end, used when the axis is
                    // reversed. lineAxisToEnd walks outward from the inner circle. For example,
                    // pass 1 with the values above gives center.X + 77.5 or center.X + 32.5.
                    float lineAxisToStart = (float)(m_drawCenter.X + dInnerCircleR + dAmplitudeAxisLen - (iAmplitudeCounter * dAmplitudeTickMajorDist));
                    float lineAxisToEnd = (float)(m_drawCenter.X + dInnerCircleR + iAmplitudeCounter * dAmplitudeTickMajorDist);

                    tick_major_x = m_bAmplitudeReversed ? lineAxisToStart : lineAxisToEnd;
                    // Each tick starts at this Y and extends downward by the tick length before
                    // rotation.
                    tick_major_y = (float)(m_drawCenter.Y - dDistanceFromAxisToTextCenter);

                    if (m_majorTickStyle != null && m_majorTickStyle.m_bVisible == true)
                    {
                        vecTicksMajor[iAmplitudeCounter * 2] = new PointFloat(tick_major_x, tick_major_y);
                        vecTicksMajor[iAmplitudeCounter * 2 + 1] = new PointFloat(tick_major_x, tick_major_y + (float)dTickMajorAlignmentVertical);

                        AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecTicksMajor[iAmplitudeCounter * 2], dRotAngle);
                        AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecTicksMajor[iAmplitudeCounter * 2 + 1], dRotAngle);
                    }

                    //Calculate minor ticks
                    if (m_minorTickStyle != null && m_minorTickStyle.m_bVisible == true && (iAmplitudeCounter + 1) * 2 < length)
                    {
                        float xMinor = 0;
                        if (this.m_bAmplitudeReversed == true)
                        {
                            xMinor = tick_major_x - fMinorStep;
                        }
                        else
                        {
                            xMinor = tick_major_x + fMinorStep;
                        }

                        float yMinor = (float)(m_drawCenter.Y - dDistanceFromAxisToTextCenterMinor);

                        // Places m_iMinorDivCount - 1 ticks one minor step apart, moving in the
                        // same direction as the labels. iMinorTickCounter keeps counting across
                        // major ticks to fill vecTicksMinor in order.
                        for (int minor_counter = 0; minor_counter < this.m_iMinorDivCount - 1; minor_counter++)
                        {
                            vecTicksMinor[iMinorTickCounter * 2] = new PointFloat(xMinor, yMinor);
                            vecTicksMinor[iMinorTickCounter * 2 + 1] = new PointFloat(xMinor, yMinor + m_minorTickStyle.m_iLineLength);


                            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecTicksMinor[iMinorTickCounter * 2], dRotAngle);
                            AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref vecTicksMinor[iMinorTickCounter * 2 + 1], dRotAngle);

                            if (this.m_bAmplitudeReversed == true)
                            {
                                xMinor -= fMinorStep;
                            }
                            else
                            {
                                xMinor += fMinorStep;
                            }

                            iMinorTickCounter++;
                        }
                    }

                    if (this.m_bAmplitudeLabelsVisible == true)
                    {
                        string labelNow = dAmplitudeNow.ToString(sAmplitudeLabelFormat);


                        // With auto-format off, the ValueToString handler receives the formatted
                        // text and the value and may replace the text.
                        if (this.m_bAutoFormatLabels == false)
                        {
                            SupplyCustomAmplitudeStringEventArgs caaa = new SupplyCustomAmplitudeStringEventArgs();
                            caaa.ValueAsString = labelNow;
                            caaa.Value = dAmplitudeNow;
                            this.ValueToString(caaa);
                            labelNow = caaa.ValueAsString;
                        }

                        System.Drawing.Font font = this.m_labelsFont;



                        RectangleF rectText = (RectangleF)m_PolarView.MeasureString(labelNow, font);

                        // The label center sits m_fLabelTickGap plus half the text height beyond
                        // the tick's outer end. That end is the one at tick_major_y when
                        // dAlignmentSign is -1, and the one at tick_major_y plus the tick length
                        // when it is +1.
                        PointFloat locText = new PointFloat(tick_major_x, tick_major_y + (float)dTickMajorAlignmentVertical / 2 + (m_fLabelTickGap + rectText.Height / 2 + (float)dTickMajorAlignmentVertical / 2) * dAlignmentSign);


                        AxisRoundBase.RotatePointAroundAnotherPoint(this.m_drawCenter, ref locText, dRotAngle);

                        rectText = ExtensionsClass.ChangeLocation(rectText, locText);

                        // The label angle adds the user's label angle to the axis rotation in
                        // degrees.
                        double dAngle = Extensions.Extensions.RadToDeg(dRotAngle) + this.m_dAmplitudeLabelsAngle;

                        // Gets the bounds of the rotated text, centred on locText, to test whether
                        // it fits in the view.
                        rectText = m_PolarView.m_rd.CalcRotatedRectBoundsRect((SizeFloat)rectText.Size, dAngle, new PointFloat(0.5f, 0.5f), locText);

                        // A label that does not fit is moved using a view rectangle shrunk by half
                        // the text size on each side. The label's unrotated distance from the
                        // center is passed along, and the angle is then recomputed from the
                        // direction from the center to the moved label.
                        if (boundsVisible.Contains(rectText) == false)
                        {
                            RectangleF rectangleF1 =
                                new RectangleF(boundsVisible.X + rectText.Width / 2, boundsVisible.Y + rectText.Height / 2,
                                boundsVisible.Width - rectText.Width, boundsVisible.Height - rectText.Height);

                            double pp = Math.Abs(tick_major_x - m_drawCenter.X);

                            PointFloat algas = ExtensionsClass.GetBoundaryPoint(rectangleF1, m_drawCenter, pp);

                            locText = ExtensionsClass.ProjectPoint(algas, locText);
                            dAngle = Extensions.Extensions.RadToDeg((locText - m_drawCenter).Angle * -1) + AmplitudeLabelsAngle;


                        }

                        // Adding 1800 makes angles down to -1800 positive before the modulo,
                        // because C# % keeps the sign of the dividend. For example, -30 becomes
                        // 330.
                        dAngle = (dAngle + 1800) % 360;
                        //Separate label if reversed.
                        if (dAngle > 90 && dAngle < 270)
                        {
                            // Angles strictly between 90 and 270 are turned half a turn so the
                            // text is not drawn upside down. For example, 200 becomes 20.
                            dAngle += 180;
                            dAngle = dAngle % 360;
                        }



                        // The label color comes from the major grid, not from the tick style.
                        System.Drawing.Color oo = m_majorGrid.m_colLabelColor;
                        BatchTextDrawItem item = new BatchTextDrawItem(
                            m_majorTickStyle, null,
                            labelNow, locText, font, oo, Arction.RenderingDefinitions.Alignment.Center,
                            Arction.RenderingDefinitions.Alignment.Center, dAngle, ref rectText);

                        this.m_arrAmplitudeLabelDrawData.Add(item);
                    }
                    ++iAmplitudeCounter;
                    dAmplitudeNow += dAmplitudikMajorStepDist;
                }
            }

            // create amplitude axis's draw datas           
            ExtensionsClass.DisposeIfNotNull(m_amplitudeAxisDrawData);
            // The axis line is built whenever the method gets this far, even if the loop above was
            // skipped.
            m_amplitudeAxisDrawData = this.m_PolarView.m_rd.MakeLineDrawData(
                vecAxisLine, true, this.m_iAxisThickness, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disable, this.m_axisColor.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.MiterRound, true, false);

            // Tick draw data is made only for visible styles. A hidden style leaves its field null
            // from the disposal at the top.
            if (this.m_majorTickStyle != null && this.m_majorTickStyle.m_bVisible == true)
            {
                ExtensionsClass.DisposeIfNotNull(m_amplitudeMajorTickDrawData);
                m_amplitudeMajorTickDrawData = this.m_PolarView.m_rd.MakeLineDrawData(
                    vecTicksMajor, true,
                    this.m_majorTickStyle.TickMarkWidth, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disable,
                    this.m_majorTickStyle.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.MiterRound, true, false);
            }

            if (this.m_minorTickStyle != null && this.m_minorTickStyle.m_bVisible == true)
            {
                ExtensionsClass.DisposeIfNotNull(m_amplitudeMinorTickDrawData);
                m_amplitudeMinorTickDrawData = this.m_PolarView.m_rd.MakeLineDrawData(
                    vecTicksMinor, true,
                    this.m_minorTickStyle.TickMarkWidth, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disable,
                    this.m_minorTickStyle.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.MiterRound, true, false);
            }

            // The RebuildAmplitudeScaleNibs flag is cleared only when the full rebuild ran. Early
            // returns leave it as it was.
            this.RebuildAmplitudeScaleNibs = false;
        }
        /// <summary>
        /// Chooses a numeric format for labels spaced by smallestRangeValue. It returns the default
        /// format for steps of 0.5 or more within moderate magnitudes, and adds digits for smaller
        /// steps or for large values.
        /// </summary>
        private string GetLabelStringFormat(double smallestRangeValue)
        {
            double dLog10 = Math.Log10(smallestRangeValue);
            double dR = dLog10 / 10;
            // The cast truncates toward zero, so 0.25 (log -0.60) gives 0, while 25 (log 1.40)
            // gives 1.
            int nearestLowestPower = (int)dLog10;
            double lower10 = Math.Pow(10, (double)nearestLowestPower - 1);
            bool isNegative = nearestLowestPower < 0;

            if (isNegative)
            {
                nearestLowestPower = -nearestLowestPower;
            }

            string labelFormatStr = A.HM.C(12287);

            #region decides the string format
            int i = 0;
            while (true)
            {
                // lower10 is multiplied by 10^i on top of its previous value, so it grows faster
                // at each pass. For a step of 0.25 it goes 0.1, then 1, and 0.5 is chosen.
                lower10 = Math.Pow(10, i) * lower10;

                // Stops if lower10 overflows. dR then keeps its initial value of dLog10 / 10.
                if (double.IsInfinity(lower10))
                {
                    break;
                }

                // Rounds the step up to the first of 0.1, 0.2, 0.5 or 1 times lower10 that exceeds
                // it. dR is that rounded step.
                if (smallestRangeValue < lower10)
                {
                    if (smallestRangeValue < lower10 * 0.1)
                    {
                        dR = lower10 * 0.1;
                        break;
                    }
                    if (smallestRangeValue < lower10 * 0.2)
                    {
                        dR = lower10 * 0.2;
                        break;
                    }
                    if (smallestRangeValue < lower10 * 0.5)
                    {
                        dR = lower10 * 0.5;
                        break;
                    }
                    if (smallestRangeValue < lower10 * 1.0)
                    {
                        dR = lower10 * 1;
                        break;
                    }

                }
                i++;
            }

            #endregion
            // Steps below 1 count one extra decimal. In the 0.25 example, nearestLowestPower goes
            // from 0 to 1.
            if (smallestRangeValue < 1.0)
            {
                ++nearestLowestPower;
            }

            // A zero amplitude gives negative infinity here, which never meets the ≥ 6 test below.
            double minAmplitudeLog10 = Math.Log10(Math.Abs(m_dMinAmplitude));
            double maxAmplitudeLog10 = Math.Log10(Math.Abs(m_dMaxAmplitude));
            // Values of a million or more, or a step whose magnitude count reaches 6, use the
            // format chosen below.
            if (nearestLowestPower >= 6 || minAmplitudeLog10 >= 6 || maxAmplitudeLog10 >= 6)
            {
                labelFormatStr = A.HM.C(70184);

                // First multiple of dR above m_dMinAmplitude when the minimum is positive, plus
                // the last multiple the range allows. Their neighbouring labels are compared for
                // duplicates.
                double dMinimum = m_dMinAmplitude + dR - (m_dMinAmplitude + dR) % dR;
                int iCountAmplitudeSteps = (int)((m_dMaxAmplitude - m_dMinAmplitude) / dR);
                double dChartMaximum = dMinimum + iCountAmplitudeSteps * dR;
                string str1 = dMinimum.ToString(labelFormatStr);
                string str2 = (dMinimum + dR).ToString(labelFormatStr);
                string str3 = dChartMaximum.ToString(labelFormatStr);
                string str4 = (dChartMaximum - dR).ToString(labelFormatStr);
                // If neighbouring first or last labels format the same, the format is lengthened
                // one C(12287) piece at a time, up to 12 times, until both pairs differ.
                if (str1 == str2 || str3 == str4)
                {
                    labelFormatStr = A.HM.C(69801);
                    for (int i1 = 0; i1 < 12; i1++)
                    {
                        string str1_ = dMinimum.ToString(labelFormatStr + A.HM.C(70197));
                        str2 = (dMinimum + dR).ToString(labelFormatStr + A.HM.C(70197));
                        str3 = dChartMaximum.ToString(labelFormatStr + A.HM.C(70197));
                        str4 = (dChartMaximum - dR).ToString(labelFormatStr + A.HM.C(70197));
                        if (str1_ != str2 && str3 != str4)
                        {
                            if (minAmplitudeLog10 < 0)
                            {
                                labelFormatStr += A.HM.C(12287);
                            }

                            labelFormatStr += A.HM.C(70197);
                            return labelFormatStr;
                        }

                        labelFormatStr += A.HM.C(12287);
                    }

                    // If 12 tries still leave duplicates, the suffix is added anyway.
                    labelFormatStr += A.HM.C(70197);
                }

                return labelFormatStr;
            }
            else
            {

                // Small or sub-one steps get the C(1900) piece followed by one C(12287) piece per
                // count in nearestLowestPower. For example, 0.25 gets one piece.
                if (isNegative || smallestRangeValue < 0.5)
                {
                    labelFormatStr += A.HM.C(1900);
                    for (int iDigit = 0; iDigit < nearestLowestPower; iDigit++)
                    {
                        labelFormatStr += A.HM.C(12287);
                    }
                }
            }

            return labelFormatStr;
        }

        #region Fields the polar axis's drawing uses, written for this build from their uses
        /// <summary>The chart whose renderer draws the axis.</summary>
        internal LightningChartUltimate m_PolarView
        {
            // Resolves through Chart at each access.
            get { return Chart; }
        }

        [NonSerialized]
        internal double m_dAngleLineLength;
        [NonSerialized]
        internal float m_fCalculatedHeight;
        [NonSerialized]
        internal List<DrawData> m_radialGridDrawData = new List<DrawData>();
        [NonSerialized]
        internal List<DrawData> m_decimalGridDrawData = new List<DrawData>();
        [NonSerialized]
        internal DrawData m_amplitudeAxisDrawData;
        [NonSerialized]
        internal DrawData m_amplitudeMajorTickDrawData;
        [NonSerialized]
        internal DrawData m_amplitudeMinorTickDrawData;
        [NonSerialized]
        internal List<BatchTextDrawItem> m_arrAmplitudeLabelDrawData = new List<BatchTextDrawItem>();
        #endregion
    }
}
