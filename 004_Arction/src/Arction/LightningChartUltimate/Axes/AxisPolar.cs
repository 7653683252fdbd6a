/*
 * Lays out the cached geometry of a polar chart axis around m_drawCenter. One MeasureAxis overload
 * builds the angular part (outer circle, concentric grid rings, radial grid spokes, tick marks and
 * angle labels), and the other builds the amplitude scale as a line laid out along +X and then
 * rotated, with major and minor ticks and value labels. All points are in screen coordinates where
 * Y grows downward, so angles run counterclockwise by subtracting the sine term. Results go into
 * GraphicsResult fields and label lists made through the view's device, and each pass clears its
 * dirty flag only when it reaches the end. The amplitude pass takes a running angle by ref and
 * advances it by 2π/spanCount, so successive calls fan axes out around the circle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// Polar axis class.
    /// </summary>
    [Serializable, Description("Polar axis class."), TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class AxisPolar : AxisPolarBase
    {
        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner object of this axis</param>
        public AxisPolar(Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar owner)
            : base(owner)
        {
            Construct();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisPolar()
        {
            Construct();
        }

        #endregion

        #region Internal Member Functions

        /// <summary>
        /// Lays out the angular scale for the diameter drawSize. It needs m_view and its device;
        /// without them nothing changes. The outputs are m_angularAxisCountours,
        /// m_angularScaleLines, m_angularMinorGridRectangles, m_scaleTexts,
        /// m_angularScaleRectangles and m_angularAxisLines.
        /// </summary>
        internal void MeasureAxis(double drawSize)
        {
            if (m_view == null || m_view.m_device == null)
                return;

            // Clearing every cached result first means an early return below (hidden axis or a
            // diameter under 1) leaves nothing to draw instead of stale geometry.
            m_angularScaleRectangles = null;
            m_angularScaleLines = null;
            m_angularAxisLines = null;
            m_angularAxisCountours = null;
            m_angularMinorGridRectangles = null;

            // From here on drawSize is the span-scaled diameter, and radii are taken as half of
            // it.
            drawSize = CalculateSpanPercentageSize(drawSize);

            // A hidden axis returns with m_bDirtyMeasures still set.
            if (!m_bVisible)
                return;

            int tickHeight = 0;
            if (m_majorTickStyle != null)
                tickHeight = m_majorTickStyle.m_iLineLength;

            // Measures a sample label so its width can estimate how many labels fit around the
            // circle. Each real label re-measures into the same field later.
            m_rectTextMeasured = (System.Drawing.RectangleF)m_view.m_device.MeasureText("-18 dB", m_labelsFont);

            if (drawSize < 1)
                return;

            if (m_bAngularAxisCircleVisible)
            {
                PointFloat[] axisCircleContours = null;
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF();
                double circleThickness = m_iAxisThickness;
                // The arc covers 0 to 2π with a radius of half the diameter plus the axis
                // thickness, so the circle lies just outside the plot area.
                m_angularAxisCountours = m_view.m_device.CreateArcLines(m_drawCenter, 0, 2d * Math.PI, 0, 0, (drawSize / 2.0) + circleThickness, m_axisColor, m_axisColor, m_iAxisThickness, ref axisCircleContours, ref rect);
            }

            double drawRadius = drawSize;

            if (m_majorGrid != null)
            {
                if (m_majorGrid.m_bVisible)
                {
                    m_angularScaleLines = new List<GraphicsResult>();
                    m_angularMinorGridRectangles = new List<GraphicsResult>();
                    // Ring spacing over the part of m_dDrawRadius outside the inner circle. With
                    // m_dDrawRadius 400, 25% inner and 4 divisions, delta is (400−100)/4 = 75, and
                    // the rings below get radii (400−i·75)/2 = 200, 162.5, 125 and 87.5.
                    double delta = (m_dDrawRadius - (m_innerCircleRadiusPercentage * m_dDrawRadius) / 100.0) / m_iMajorDivCount;
                    LineStyle majorLine = new LineStyle(null);
                    majorLine.m_color = m_majorGrid.m_color;
                    majorLine.m_enumPattern = m_majorGrid.m_enumPattern;
                    majorLine.m_iPatternScale = m_majorGrid.m_iPatternScale;
                    majorLine.m_fWidth = m_majorGrid.m_fLineWidth;

                    LineStyle minorLine = new LineStyle(null);
                    if (m_minorGrid != null)
                    {
                        minorLine.m_color = m_minorGrid.m_color;
                        minorLine.m_enumPattern = m_minorGrid.m_enumPattern;
                        minorLine.m_iPatternScale = m_minorGrid.m_iPatternScale;
                        minorLine.m_fWidth = m_minorGrid.m_fLineWidth;
                    }

                    // Ring i = 0 is the outermost. The loop stops before reaching the inner
                    // circle's own ring.
                    for (int i = 0; i < m_iMajorDivCount; i++)
                    {
                        double rad = ((m_dDrawRadius - (i * delta)) / 2);
                        PointFloat[] ret = CreateCircleGridLine(m_drawCenter, rad);

                        if (ret != null)
                        {
                            m_angularScaleLines.Add(m_view.m_device.CreateLines(ret, false, majorLine, true, false));
                        }

                        if (m_minorGrid != null && m_minorGrid.m_bVisible)
                        {
                            // Each gap gets m_iMinorDivCount−1 minor rings because j starts at 1.
                            // A count of 1 gives none.
                            double minorDelta = (double)delta / (double)m_iMinorDivCount;

                            for (int j = 1; j < m_iMinorDivCount; j++)
                            {
                                double minorRad = m_dDrawRadius - (i * delta) - (j * minorDelta);
                                // Non-positive radii are skipped, and CreateCircleGridLine also
                                // rejects radii under 1, so rings too small to draw add nothing.
                                if (minorRad > 0)
                                {
                                    ret = CreateCircleGridLine(m_drawCenter, minorRad / 2);
                                    if (ret != null)
                                    {
                                        m_angularMinorGridRectangles.Add(m_view.m_device.CreateLines(ret, false, minorLine, true, false));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // x starts as the radius of the angular axis. Inside and Outside place the drag
            // annulus and the labels on opposite sides of it.
            double x = drawRadius / 2.0;
            double labelGap = 1;
            if (m_tickMarkLocation == PolarGridTickmarkLocation.Inside)
            {
                m_iDrawRadiusOuterDragArea = (int)x;
                m_iDrawRadiusInnerDragArea = (int)(x - m_iAxisThickness - tickHeight - m_labelsFont.Height);
                // labelGap is the number of sample-width labels that fit on the inner
                // circumference. For radius 150 and width 40 that is 2π·150/40 ≈ 23.6.
                labelGap = (m_iDrawRadiusInnerDragArea * 2f * Math.PI) / m_rectTextMeasured.Width;
            }
            else if (m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
            {
                if (m_bAngularAxisCircleVisible)
                    x += m_iAxisThickness;
                m_iDrawRadiusInnerDragArea = (int)(x);
                // Outside places the drag annulus beyond the circle, from x outward by the
                // thickness, tick length and font height.
                m_iDrawRadiusOuterDragArea = (int)(x + m_iAxisThickness + tickHeight + m_labelsFont.Height);
                labelGap = (m_iDrawRadiusOuterDragArea * 2f * Math.PI) / m_rectTextMeasured.Width;
            }

            // Angle per label. For 23.6 labels this is ≈ 0.266 rad ≈ 15.3°. If neither location
            // branch ran, labelGap stays 1 and tickFreq is 2π.
            double tickFreq = (2d * Math.PI) / labelGap;


            // Rounds the step in whole degrees up to the next of 2, 5, 10, 30, 60, 90, 120 or 180.
            // For example 15.3° becomes 15 and then 30. A full 2π gives 360 % 360 = 0, which
            // becomes 2.
            int unit = (int)MathRoutines.RadiansAsDegrees(tickFreq) % 360;
            if (unit <= 2)
                unit = 2;
            else if (unit <= 5)
                unit = 5;
            else if (unit <= 10)
                unit = 10;
            else if (unit <= 30)
                unit = 30;
            else if (unit <= 60)
                unit = 60;
            else if (unit <= 90)
                unit = 90;
            else if (unit <= 120)
                unit = 120;
            else
                unit = 180;


            // The rounded step is read in the display unit: Degrees and Radians both treat it as
            // degrees, and Gradians treats it as gradians (30 grad ≈ 27°). Any other unit keeps
            // the unrounded tickFreq.
            if (m_angularUnitDisplay == AngularUnits.Degrees)
                tickFreq = MathRoutines.DegreesAsRadians(unit);
            else if (m_angularUnitDisplay == AngularUnits.Gradians)
                tickFreq = MathRoutines.GradsAsRadians(unit);
            else if (m_angularUnitDisplay == AngularUnits.Radians)
                tickFreq = MathRoutines.DegreesAsRadians(unit);

            // Spoke count is floor(2π/step), for example 12 for 30°, with at least 1. Each spoke
            // stores two points in each array, as a start/end pair.
            int iterationCount = (int)Math.Floor(2d * Math.PI / tickFreq);
            if (iterationCount < 1)
                iterationCount = 1;
            PointFloat[] drawLineStart = new PointFloat[iterationCount * 2];
            PointFloat[] drawLineEnd = new PointFloat[iterationCount * 2];

            double angle = m_dAngle;
            double angleOffset = angle;

            // Reversing negates both the start angle and the step, so spokes advance clockwise
            // from the mirrored start.
            if (m_bReversed)
            {
                angleOffset = -angleOffset;
                tickFreq = -tickFreq;
            }

            double lineEndRadiusOuter = x;

            double labelRadius = x;
            double lineStartRadius = 0;

            // Tick alignment shifts where ticks start by half the tick length, using integer
            // division (5 gives 2): Near moves the start inward, Far moves it outward and Center
            // leaves it on the circle.
            if (m_majorTickStyle != null)
            {
                switch (m_majorTickStyle.m_enumAlignment)
                {
                    case Alignment.Near:
                        lineStartRadius = -tickHeight / 2;
                        break;
                    case Alignment.Center:
                        lineStartRadius = 0;
                        break;
                    case Alignment.Far:
                        lineStartRadius = tickHeight / 2;
                        break;
                }
            }

            // Outside: ticks run from x outward by tickHeight, and labels sit half a font height
            // plus m_iLabelTickGap beyond the tick ends. Inside mirrors this toward the center.
            if (m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
            {
                x += lineStartRadius;
                lineEndRadiusOuter += tickHeight + lineStartRadius;
                labelRadius = lineEndRadiusOuter + m_labelsFont.Height / 2 + m_iLabelTickGap;
            }
            else if (m_tickMarkLocation == PolarGridTickmarkLocation.Inside)
            {
                x -= lineStartRadius;
                lineEndRadiusOuter -= tickHeight + lineStartRadius;
                labelRadius = lineEndRadiusOuter - m_labelsFont.Height / 2 - m_iLabelTickGap;
            }

            m_scaleTexts = new List<PolarScaleText>();

            // Inner circle	            
            double innerCircleRadius = (drawSize * m_innerCircleRadiusPercentage) / 200.0;
		    // innerCircleRadius is drawSize·pct/200, the radius of the inner circle (400 and 25%
		    // give 50). Ticks and grid spokes share this loop, so it runs if either is visible,
		    // while labels are added only when m_bAngularLabelsVisible is set.
		    if ((m_majorTickStyle != null && m_majorTickStyle.m_bVisible) || (m_gridOptionsAngular!=null && m_gridOptionsAngular.m_bVisible))
		    {
                for (int i = 0; i < iterationCount; i++)
                {
                    PointFloat ptText = new PointFloat();
				    PointFloat pt = new PointFloat();

                    float cosRadians = (float)Math.Cos(angleOffset);
                    float sinRadians = (float)Math.Sin(angleOffset);

                    #region Inner Circle

                    pt.X = (float)(m_drawCenter.X + (x * cosRadians));
                    pt.Y = (float)(m_drawCenter.Y - (x * sinRadians));
                    // drawLineStart pair (2i, 2i+1) is the tick segment from x to
                    // lineEndRadiusOuter. drawLineEnd pair (2i, 2i+1) is the grid spoke from
                    // innerCircleRadius out to x.
                    drawLineStart[i * 2] = pt;
                    drawLineEnd[i * 2 + 1] = pt;

                    pt = new PointFloat();
                    pt.X = (float)(m_drawCenter.X + (innerCircleRadius * cosRadians));
                    pt.Y = (float)(m_drawCenter.Y - (innerCircleRadius * sinRadians));
                    drawLineEnd[i * 2] = pt;

                    pt = new PointFloat();
                    pt.X = (float)(m_drawCenter.X + (lineEndRadiusOuter * cosRadians));
                    pt.Y = (float)(m_drawCenter.Y - (lineEndRadiusOuter * sinRadians));
                    drawLineStart[i * 2 + 1] = pt;

                    #endregion

                    #region Labels

                    if (m_bAngularLabelsVisible)
                    {
                        // Label anchors are truncated to whole pixels.
                        ptText.X = (int)(m_drawCenter.X + (labelRadius * cosRadians));
                        ptText.Y = (int)(m_drawCenter.Y - (labelRadius * sinRadians));

                        // calculate degree string
                        double dValue = 0d;
                        // The label shows the angle swept from the axis start, not the screen
                        // angle. Reversed with m_dAngle 0.5: angleOffset starts at −0.5 and goes
                        // down by step, so |−0.5 − (−0.5 − k·step)| = k·step.
                        if (m_bReversed)
                        {
                            dValue = Math.Abs(-angle - angleOffset);
                        }
                        else
                        {
                            dValue = Math.Abs(angle - angleOffset);
                        }





                        String drawString = "";

                        // With auto-formatting off, the text comes from the AngleToString handler
                        // through the event arguments. Otherwise it is formatted for the display
                        // unit, and an unmatched unit leaves an empty string.
                        if (m_bAutoFormatLabels == false)
                        {

                            AxisAngleEventArguments e = new AxisAngleEventArguments(dValue, this);
                            AngleToString(this, e);
                            drawString = e.AngleAsString;
                        }
                        else if (m_angularUnitDisplay == AngularUnits.Degrees)
                            drawString = MathRoutines.RadiansAsDegreesString(dValue);
                        else if (m_angularUnitDisplay == AngularUnits.Gradians)
                            drawString = MathRoutines.RadiansAsGradsString(dValue);
                        else if (m_angularUnitDisplay == AngularUnits.Radians)
                            drawString = MathRoutines.RadiansAsString(dValue);

                        Font drawFont = m_labelsFont;

                        // Re-measures the actual label text. The rectangle is passed by ref to
                        // PolarScaleText along with a rotation of the spoke angle plus 270°.
                        m_rectTextMeasured = (System.Drawing.RectangleF)m_view.m_device.MeasureText(drawString, drawFont);

                        // Create Label

                        PolarScaleText pst = new PolarScaleText(m_majorTickStyle, null, drawString, ptText, drawFont, m_labelsFontColor, Alignment.Center, Alignment.Center, 270.0d + MathRoutines.RadiansAsDegrees(angleOffset), ref m_rectTextMeasured);
                        m_scaleTexts.Add(pst);
                    }

                    #endregion

                    // Advances by the signed step, so a reversed axis walks clockwise.
                    angleOffset += tickFreq;
                }
            }

            // Tick segments are built only when a visible major tick style exists. Their width
            // comes from m_iTickMarkWidth, not from the style.
            if (m_majorTickStyle != null && m_majorTickStyle.m_bVisible)
            {
                LineStyle style = new LineStyle(null);
                style.m_color = m_majorTickStyle.m_color;
                style.m_fWidth = m_iTickMarkWidth;
                m_angularScaleRectangles = m_view.m_device.CreateLines(drawLineStart, true, style, true, false);
            }

            if (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible)
            {
                LineStyle ls = new LineStyle(null);
                ls.m_color = m_gridOptionsAngular.m_color;
                ls.m_enumPattern = m_gridOptionsAngular.m_enumPattern;
                ls.m_iPatternScale = m_gridOptionsAngular.m_iPatternScale;
                ls.m_fWidth = m_gridOptionsAngular.m_fLineWidth;
                m_angularAxisLines = m_view.m_device.CreateLines(drawLineEnd, true, ls, true, false);
            }

            // Reached only after the full layout. Early returns above leave the flag set.
            m_bDirtyMeasures = false;
        }

        /// <summary>
        /// Approximates a circle of radius dRadius by a closed polyline. The segment count is
        /// circumference/√(2r), so it grows with √r: r = 50 gives 2π·50/10 ≈ 31 points plus a
        /// closing point, and r = 1 gives 4. It returns null for radii under 1 or when no segment
        /// fits.
        /// </summary>
        private PointFloat[] CreateCircleGridLine(PointFloat drawCenter, double dRadius)
        {
            if (dRadius < 1)
                return null;

            int iterationCount = (int)((2 * Math.PI * dRadius) / Math.Sqrt(2 * dRadius));
            if (iterationCount < 1)
                return null;

            double rad = (2 * Math.PI) / iterationCount;
            PointFloat[] ret = new PointFloat[iterationCount + 1];

            float xAxisCenter = drawCenter.X;
            float yAxisCenter = drawCenter.Y;

            double radiant = 0;
            float cosRadians = (float)Math.Cos(radiant);
            float sinRadians = (float)Math.Sin(radiant);

            float xPos = (float)(xAxisCenter + (cosRadians * dRadius));
            float yPos = (float)(yAxisCenter - (sinRadians * dRadius));

            for (int i = 0; i < iterationCount; i++)
            {
                xPos = (float)(xAxisCenter + Math.Cos(radiant) * dRadius);
                yPos = (float)(yAxisCenter - Math.Sin(radiant) * dRadius);

                ret[i].X = xPos;
                ret[i].Y = yPos;

                radiant = radiant + rad;
            }

            // The extra last point repeats the first so the outline closes.
            ret[iterationCount].X = ret[0].X;
            ret[iterationCount].Y = ret[0].Y;

            return ret;
        }

        /// <summary>
        /// Total diameter the axis needs: twice the sum of the outer margin, viewSize, tick length,
        /// axis thickness and inner margin, with the tick length left out when there is no tick
        /// style. Margins 10 and 5, viewSize 15, tick 5 and thickness 2 give (10+15+5+2+5)·2 = 74.
        /// </summary>
        internal void CalculateVisualProperties(float viewSize)
        {
            if (m_majorTickStyle != null)
            {
                m_fVisualAngularSize = (m_iMarginOuter + viewSize + m_majorTickStyle.m_iLineLength + m_iAxisThickness + m_iMarginInner) * 2f;
                return;
            }
            else
            {
                m_fVisualAngularSize =(m_iMarginOuter + viewSize + m_iAxisThickness + m_iMarginInner) * 2f;
            }
        }


        /// <summary>
        /// Lays out the amplitude scale for one axis of spanCount axes. angle is the caller's
        /// running angle: it is offset by m_dAngle while drawing, restored afterwards, and then
        /// advanced by 2π/spanCount so the next call starts one span later.
        /// </summary>
        internal virtual void MeasureAxis(double drawSize, int spanCount, ref double angle)
        {
            // Only the line results are cleared here. m_amplitudeScaleTexts is replaced once the
            // layout proceeds.
            m_amplitudeScaleLines = null;
            m_amplitudeScaleTickMarkLinesMajor = null;
            m_amplitudeScaleTickMarkLinesMinor = null;

            if (m_view == null)
                return;

            double tickFreq = (2 * Math.PI) / spanCount;

            m_rectTextMeasured = (System.Drawing.RectangleF)m_view.m_device.MeasureText("-18 dB", m_labelsFont);
            // The label height feeds the visual size, and this happens before the visibility
            // check, so hidden axes still update m_fVisualAngularSize.
            CalculateVisualProperties(m_rectTextMeasured.Height);

            drawSize = CalculateSpanPercentageSize(drawSize);

            if (m_bVisible == false || drawSize < 1)
                return;

            PointFloat[] amplitudeAxisPoints = new PointFloat[2];
            // Major ticks need m_iMajorDivCount+1 segments and minor ticks need m_iMinorDivCount−1
            // per gap. With 4 and 5 that is 10 and 32 points.
            PointFloat[] amplitudeTicketPoints = new PointFloat[(m_iMajorDivCount + 1) * 2];
            PointFloat[] amplitudeTicketPointsMinor = new PointFloat[m_iMajorDivCount * (m_iMinorDivCount - 1) * 2];

            double amplitudeDifference = m_dMaxAmplitude - m_dMinAmplitude;
            // radiusStart is the inner-circle radius, and radiusEnd is the axis length from there
            // to the edge. drawSize 400 with 25% gives 50 and 150, so with 4 divisions the majors
            // are 37.5 px apart.
            double radiusStart = (drawSize * m_innerCircleRadiusPercentage) / 200.0;
            double radiusEnd = drawSize / 2.0 - radiusStart;
            double radiusDeltaMajor = radiusEnd / m_iMajorDivCount;
            double valueDeltaMajor = amplitudeDifference / m_iMajorDivCount;

            // The axis is laid out on +X from the center and only later rotated to its angle.
            amplitudeAxisPoints[0] = new PointFloat((float)(m_drawCenter.X + radiusStart), (float)(m_drawCenter.Y));
            amplitudeAxisPoints[1] = new PointFloat((float)(m_drawCenter.X + radiusStart + radiusEnd), (float)(m_drawCenter.Y));
            // The rectangle starts at x = start + length/2 with width equal to the length and
            // height equal to the thickness. Only its location is rotated below, not its shape.
            m_rectAxisLine = new System.Drawing.RectangleF(amplitudeAxisPoints[0].X + (float)(radiusEnd) / 2.0f, amplitudeAxisPoints[0].Y, (float)radiusEnd, (float)m_iAxisThickness);

            // Applies this axis's own offset. It is subtracted when reversed and undone in the
            // same sense after the loop.
            if (m_bReversed)
                angle = angle - m_dAngle;
            else
                angle = angle + m_dAngle;


            m_dAngleAxisDraw = angle;


            PointFloat pt = new PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
            RotateDrawPoint(m_drawCenter, ref pt, m_dAngleAxisDraw);
            m_rectAxisLine.Location = new System.Drawing.PointF(pt.X, pt.Y);


            float width = m_scaleNib.m_size.Width;
            float height = m_scaleNib.m_size.Height;


            // Scale nibs sit at both ends, moved half a nib width inward and half a height minus 2
            // px down before rotation. The rotated point becomes the rectangle's location.
            PointFloat pt1 = new PointFloat(amplitudeAxisPoints[0].X + width / 2.0f, amplitudeAxisPoints[0].Y + (height / 2.0f) - 2);
            RotateDrawPoint(m_drawCenter, ref pt1, angle);
            m_rectScaleNibMin = new System.Drawing.RectangleF(pt1.X, pt1.Y, width, height);

            PointFloat pt2 = new PointFloat(amplitudeAxisPoints[1].X - width / 2.0f, amplitudeAxisPoints[1].Y + (height / 2.0f) - 2);
            RotateDrawPoint(m_drawCenter, ref pt2, angle);
            m_rectScaleNibMax = new System.Drawing.RectangleF(pt2.X, pt2.Y, width, height);


            RotateDrawPoint(m_drawCenter, ref amplitudeAxisPoints[0], angle);
            RotateDrawPoint(m_drawCenter, ref amplitudeAxisPoints[1], angle);

            // The same angle is kept in degrees for the nibs.
            m_dAngleScaleNib = MathRoutines.RadiansAsDegrees(angle);

            int ticketCount = 0;

            m_amplitudeScaleTexts = new List<PolarScaleText>();

            float ampTickXPosAll = 0;
            float ampTickYPosAll = 0;
            // The loop bound has half a step of slack, so repeated addition such as 0.1 ten times
            // still reaches the maximum. ticketCount·2 < array length separately caps the count at
            // m_iMajorDivCount+1 ticks.
            double amp = m_dMaxAmplitude + (valueDeltaMajor / 2.0);

            int ampArraySize = amplitudeTicketPoints.Length;

            // Ticks start above the axis by its thickness, moved by half the tick length (integer
            // division) according to alignment.
            double ampTickYExtended = (int)m_iAxisThickness;
            int tickLineLength = 0;
            if (m_majorTickStyle != null)
            {
                tickLineLength = m_majorTickStyle.m_iLineLength;

                switch (m_majorTickStyle.m_enumAlignment)
                {
                    case Alignment.Near:
                        ampTickYExtended += -tickLineLength/2;
                        break;
                    case Alignment.Center:
                        break;
                    case Alignment.Far:
                        ampTickYExtended += +tickLineLength/2;
                        break;
                }                
            }


            double minorAmpTickYExtended = (int)m_iAxisThickness;

            int tickLineLengthMinor = 0;
            if (m_minorTickStyle != null)
            {
                tickLineLengthMinor = m_minorTickStyle.m_iLineLength;

                switch (m_minorTickStyle.m_enumAlignment)
                {
                    case Alignment.Near:
                        minorAmpTickYExtended += -tickLineLengthMinor/2;
                        break;
                    case Alignment.Center:
                        break;
                    case Alignment.Far:
                        minorAmpTickYExtended += +tickLineLengthMinor / 2;
                        break;
                }
            }

            // Minor ticks are generated only inside this loop, so they need major ticks or labels
            // to be visible as well.
            if ((m_majorTickStyle != null && m_majorTickStyle.m_bVisible == true) || (m_bAmplitudeLabelsVisible == true ))
            {

                int minorTickIndex = 0;

                float ampMinorTickDelta = (float)radiusDeltaMajor / m_iMinorDivCount;

                string format = "f";

                // Auto-formatted labels derive their format from the major value step. Otherwise
                // the default "f" is used.
                if(m_bAmplitudeLabelsVisible && m_bAutoFormatLabels)
                    format = GetDefaultFormatString(valueDeltaMajor);

                for (double tickAmpMarker = m_dMinAmplitude; tickAmpMarker <= amp && ticketCount * 2 < ampArraySize; tickAmpMarker += valueDeltaMajor)
                {
                    // Tick x is radiusStart plus whole major spacings, less half a pixel. y is
                    // above the center because screen Y grows downward.
                    ampTickXPosAll = (float)(m_drawCenter.X + radiusStart + (ticketCount * radiusDeltaMajor)) - 0.5f;
                    ampTickYPosAll = (float)(m_drawCenter.Y - ampTickYExtended);

                    // The label anchor lies beyond the tick end by the axis thickness, 4 px and
                    // m_iLabelTickGap, and is rotated with the axis.
                    PointFloat ptText = new PointFloat(ampTickXPosAll, ampTickYPosAll - tickLineLength - m_iAxisThickness - 4 - m_iLabelTickGap);

                    RotateDrawPoint(m_drawCenter, ref ptText, angle);

                    if ((m_majorTickStyle != null && m_majorTickStyle.m_bVisible == true))
                    {
                        amplitudeTicketPoints[ticketCount * 2] = new PointFloat(ampTickXPosAll, ampTickYPosAll);
                        amplitudeTicketPoints[ticketCount * 2 + 1] = new PointFloat(ampTickXPosAll, (float)ampTickYPosAll - tickLineLength - m_iAxisThickness);

                        RotateDrawPoint(m_drawCenter, ref amplitudeTicketPoints[ticketCount * 2], angle);
                        RotateDrawPoint(m_drawCenter, ref amplitudeTicketPoints[ticketCount * 2 + 1], angle);

                    }

                    // (ticketCount+1)·2 < length holds only while ticketCount < m_iMajorDivCount,
                    // so no minor ticks follow the last major. This keeps minorTickIndex inside
                    // the minor array.
                    if (m_minorTickStyle != null && m_minorTickStyle.m_bVisible && ((ticketCount + 1) * 2 < ampArraySize))
                    {
                        float minorXPos = ampTickXPosAll + ampMinorTickDelta;
                        // Minor ticks use their own alignment offset and line length, independent
                        // of the major style.
                        float minorYPos = (float)(m_drawCenter.Y - minorAmpTickYExtended);
                        for (int j = 0; j < m_iMinorDivCount - 1; j++)
                        {
                            amplitudeTicketPointsMinor[minorTickIndex * 2] = new PointFloat(minorXPos, minorYPos);
                            amplitudeTicketPointsMinor[minorTickIndex * 2 + 1] = new PointFloat(minorXPos, minorYPos - m_minorTickStyle.m_iLineLength);

                            RotateDrawPoint(m_drawCenter, ref amplitudeTicketPointsMinor[minorTickIndex * 2], angle);
                            RotateDrawPoint(m_drawCenter, ref amplitudeTicketPointsMinor[minorTickIndex * 2 + 1], angle);


                            minorXPos += ampMinorTickDelta;
                            minorTickIndex++;
                        }
                    }


                    #region Draw Labels
                    if (m_bAmplitudeLabelsVisible)
                    {
                        String drawString = "";
                        if (m_bAutoFormatLabels == false)
                        {

                            // With auto-formatting off, the ValueToString handler supplies the
                            // text through the event arguments.
                            AxisAmplitudeEventArguments e = new AxisAmplitudeEventArguments(tickAmpMarker, this);
                            ValueToString(this, e);
                            drawString = e.ValueAsString;
                        }
                        else
                        {
                            drawString = tickAmpMarker.ToString(format);

                        }
                        Font drawFont = m_labelsFont;

                        m_rectTextMeasured = (System.Drawing.RectangleF)m_view.m_device.MeasureText(drawString, drawFont);

                        // Create Label
                        PolarScaleText pst = new PolarScaleText(m_majorTickStyle, null, drawString, ptText, drawFont, m_labelsFontColor, Alignment.Center, Alignment.Center, MathRoutines.RadiansAsDegrees(angle), ref m_rectTextMeasured);
                        // Labels are rotated by the axis angle in degrees.
                        m_amplitudeScaleTexts.Add(pst);
                    }
                    #endregion


                    ticketCount++;
                }
            }





            // angle back
            if (m_bReversed)
                angle = angle + m_dAngle;
            else
                angle = angle - m_dAngle;

            // Only the span step remains after the offset is undone, so the caller's angle moves
            // by exactly 2π/spanCount.
            angle = angle + tickFreq;

            Color color = m_axisColor;

            LineStyle style;


            style = new LineStyle(null);
            style.m_color = color;
            style.m_fWidth = m_iAxisThickness;
            // The axis line is built whenever the layout got this far, independent of tick
            // visibility.
            m_amplitudeScaleLines = m_view.m_device.CreateLines(amplitudeAxisPoints, true, style, true, false);

            if (m_majorTickStyle != null && m_majorTickStyle.m_bVisible == true)
            {
                style = new LineStyle(null);
                style.m_color = m_majorTickStyle.m_color;
                style.m_fWidth = m_iTickMarkWidth;
                style.m_enumPattern = LinePattern.Solid;
                m_amplitudeScaleTickMarkLinesMajor = m_view.m_device.CreateLines(amplitudeTicketPoints, true, style, true, false);
            }

            if (m_minorTickStyle != null && m_minorTickStyle.m_bVisible == true)
            {
                style = new LineStyle(null);
                style.m_color = m_minorTickStyle.m_color;
                style.m_fWidth = m_iTickMarkWidth;
                style.m_enumPattern = LinePattern.Solid;
                m_amplitudeScaleTickMarkLinesMinor = m_view.m_device.CreateLines(amplitudeTicketPointsMinor, true, style, true, false);
            }

            // Cleared only on the full path. Hidden axes, a missing view or too small a size leave
            // it set.
            m_bDirtyAmplitudeMeasures = false;
        }

        /// <summary>
        /// Picks a .NET numeric format string for amplitude labels from the major step delta. iexp
        /// is log10(delta) truncated toward zero. For delta 0.25 it goes from −0.60 to 0 and is
        /// then raised to 1 because delta is under 1. For delta 5 with amplitudes 0..100, no branch
        /// adds anything and "f" is returned.
        /// </summary>
        private String GetDefaultFormatString(double delta)
        {
            // Figure out the format string for auto formatting
            double delta_log  = Math.Log10(delta);
            double adjusted_delta = delta_log / 10.0;
            int iexp = (int)(delta_log);
            double starting_delta = Math.Pow(10, iexp - 1);
            bool isneg = false;
            if (isneg = (iexp < 0))
                iexp = -iexp;

            string format = "f";

            // Attempt to resolve a suitable pattern for formatting...
            for (int nxp = 0; ; nxp++)
            {
                starting_delta = Math.Pow(10, nxp) * starting_delta;

                if (Double.IsInfinity(starting_delta))
                {
                    break;
                }
                if (delta < starting_delta)
                {
                    if (delta < (starting_delta * 0.1))
                    {
                        adjusted_delta = (starting_delta * 0.1);
                        break;
                    }
                    else if (delta < (starting_delta * 0.2))
                    {
                        adjusted_delta = (starting_delta * 0.2);
                        break;
                    }
                    else if (delta < (starting_delta * 0.5))
                    {
                        adjusted_delta = (starting_delta * 0.5);
                        break;
                    }
                    else if (delta < (starting_delta * 1))
                    {
                        adjusted_delta = (starting_delta * 1);
                        break;
                    }
                }
            }

            //increment iexp by one if delta is under one to RAISE the accuracy...
            if (delta < 1)
                iexp++;

            // Log10 of a zero amplitude is negative infinity, which never triggers the ≥ 6 test.
            double LogMin = Math.Log10(Math.Abs(m_dMinAmplitude));
            double LogMax = Math.Log10(Math.Abs(m_dMaxAmplitude));

            // if log charts (powers of 10)  is too large or if the minimum or maximum
            // of the saxis is too exclusive then try and use another method of formatting...
            if (iexp > 5 || LogMin >= 6.0 || LogMax >= 6.0)
            {
                format = "#,#";
                double start_valtick = (m_dMinAmplitude + adjusted_delta) - ((m_dMinAmplitude + adjusted_delta) % adjusted_delta);
                int totalticks = (int)(((m_dMaxAmplitude - (m_dMinAmplitude)) / adjusted_delta));
                double end_valtick = start_valtick + ((double)totalticks * adjusted_delta);
                string string_start_valtick = start_valtick.ToString(format);
                string string_add_end_start_valtick = (start_valtick + adjusted_delta).ToString(format);
                string string_end_valtick = (end_valtick).ToString(format);
                string string_substr_end_valtick = (end_valtick - adjusted_delta).ToString(format);
                if ((string_start_valtick == string_add_end_start_valtick) || (string_end_valtick == string_substr_end_valtick))
                {
                    format = "#.";
                    for (int repeatme = 0; repeatme < 12; repeatme++)
                    {
                        string_start_valtick = start_valtick.ToString(format + "#");
                        string_add_end_start_valtick = (start_valtick + adjusted_delta).ToString(format + "#");
                        string_end_valtick = (end_valtick).ToString(format + "#");
                        string_substr_end_valtick = (end_valtick - adjusted_delta).ToString(format + "#");
                        if (string_start_valtick != string_add_end_start_valtick &&
                            string_end_valtick != string_substr_end_valtick)
                        {
                            if (LogMin < 0)
                                format += ",";
                            format += "#";
                            return format;
                        }
                        format += ",";
                    }
                    format += "#";
                }


                return format;
            }
            else
                if (isneg || delta < 0.5)
                {
                    format += ".";
                    for (int ix = 0; ix < iexp; ix++)
                        format += ",";
                }

            return format;
        }

        /// <summary>
        /// Rotates pt about center by angle radians, counterclockwise on screen. It flips to y-up
        /// coordinates, applies the standard rotation and flips back. Center (0,0), pt (10,0) and
        /// angle π/2 give (0,−10), which is straight up on screen.
        /// </summary>
        internal static void RotateDrawPoint(PointFloat center, ref PointFloat pt, double angle)
        {
            float xp = pt.X - center.X;
            float yn = center.Y - pt.Y;

            float xn1 = (float)((xp * Math.Cos(angle)) - ((yn) * Math.Sin(angle)));
            float yn1 = (float)((xp * Math.Sin(angle)) + ((yn) * Math.Cos(angle)));


            pt.X = center.X + xn1;
            pt.Y = center.Y - yn1;
        }

        /// <summary>
        /// Euclidean distance between two points, computed in double.
        /// </summary>
        internal static double linePointDistance(PointFloat pA, PointFloat pB)
        {
            double difX = pA.X - pB.X;
            double difY = pA.Y - pB.Y;
            return Math.Sqrt((difX * difX) + (difY * difY));
        }
        #endregion
    }
}
