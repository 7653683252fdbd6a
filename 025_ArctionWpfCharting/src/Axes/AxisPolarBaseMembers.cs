// Members of the polar axis written from their callers (the polar view, its series, sectors, markers and
// legend box, and the chart's polar drawing in both of its versions), over the axis' own state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using PointFloat = Arction.Wpf.Charting.PointFloat;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisPolarBase
    {
        /// <summary>
        /// Part of the axis hit by the last mouse test.
        /// </summary>
        internal enum ObjectType
        {
            None,
            AxisLine,
            Circle,
            ScaleNibMin,
            ScaleNibMax
        }

        /// <summary>
        /// Layout the axis' labels are placed in.
        /// </summary>
        internal enum LayoutType
        {
            LayoutPolar
        }

        internal bool m_bAmplitudeReversed;
        private bool m_bUsePreviousAxisDiameter;
        private GridVisibilityOrder m_gridVisibilityOrder = GridVisibilityOrder.BehindSeries;

        /// <summary>Set while the axis is a secondary axis created by the view.</summary>
        internal bool XM;

        /// <summary>Set when the axis was rotated from the mouse wheel.</summary>
        internal bool K;

        internal bool m_bStackscaleVisible;

        /// <summary>Space the angular labels take outside the axis circle (the next axis' diameter shrinks by it).</summary>
        [NonSerialized]
        private double m_dAngularGridSize;

        /// <summary>Radial offset of the layout of sector titles.</summary>
        internal double m_dOffset;

        internal System.Windows.Media.Color m_axisColorUI;

        /// <summary>Set when the axis' grid options changed and its grid lines have to be rebuilt.</summary>
        [NonSerialized]
        internal bool m_bIsGridLinesDirty = true;

        // Draw data of the grid, circle, ticks and labels (the drawing code's names).
        [NonSerialized] internal DrawData AI;
        [NonSerialized] internal DrawData BI;
        [NonSerialized] internal DrawData CI;
        [NonSerialized] internal DrawData II;
        [NonSerialized] internal DrawData LI;
        [NonSerialized] internal DrawData ZH;
        [NonSerialized] internal List<DrawData> JI;
        [NonSerialized] internal List<DrawData> KI;
        [NonSerialized] internal List<BatchTextDrawItem> EI;
        [NonSerialized] internal List<BatchTextDrawItem> MI;

        // Primitives and labels of 012's polar axis geometry (grid circles, ticks, axis line, labels), its
        // margin diameter and its rebuild flags.
        [NonSerialized] internal List<global::A.XI> AU;
        [NonSerialized] internal List<global::A.XI> BU;
        [NonSerialized] internal global::A.XI CU;
        [NonSerialized] internal global::A.XI DU;
        [NonSerialized] internal global::A.XI EU;
        [NonSerialized] internal global::A.XI FU;
        [NonSerialized] internal global::A.XI GU;
        [NonSerialized] internal global::A.XI HU;
        [NonSerialized] internal List<global::A.HH> KU;
        [NonSerialized] internal List<global::A.HH> LU;
        [NonSerialized] internal double JU;
        [NonSerialized] internal bool YT;
        [NonSerialized] internal bool ZT;

        /// <summary>Angle origin in radians under the name of 012's polar axis geometry.</summary>
        internal double OU
        {
            get { return m_dAngleOrigin_rads; }
        }

        /// <summary>Drawing diameter of the axis for the given diameter (012's polar axis geometry).</summary>
        internal double THC(double dDiameter)
        {
            return YMC(dDiameter);
        }

        #region Public properties

        /// <summary>
        /// Amplitude grows from the outer circle towards the center.
        /// </summary>
        [Description("Amplitude grows from the outer circle towards the center.")]
        public bool AmplitudeReversed
        {
            get { return m_bAmplitudeReversed; }
            set
            {
                if (m_bAmplitudeReversed == value)
                    return;
                m_bAmplitudeReversed = value;
                GEC();
                SDC(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Angle grows clockwise.
        /// </summary>
        [Description("Angle grows clockwise.")]
        public bool AngularReversed
        {
            get { return m_bReversed; }
            set { Reversed = value; }
        }

        /// <summary>
        /// The axis takes the diameter of the previous axis instead of the space left inside it.
        /// </summary>
        [Description("The axis takes the diameter of the previous axis.")]
        public bool UsePreviousAxisDiameter
        {
            get { return m_bUsePreviousAxisDiameter; }
            set
            {
                m_bUsePreviousAxisDiameter = value;
                SDC(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Whether the grid is drawn behind or in front of the series.
        /// </summary>
        [Description("Whether the grid is drawn behind or in front of the series.")]
        public GridVisibilityOrder GridVisibilityOrder
        {
            get { return m_gridVisibilityOrder; }
            set
            {
                m_gridVisibilityOrder = value;
                SDC(this, this, 0u, "");
            }
        }

        #endregion

        #region Angles

        /// <summary>Angle of the amplitude axis line, in radians (set by the view for axis placement).</summary>
        internal double AngleAxisStart
        {
            get { return m_dAngleAxisDraw; }
            set
            {
                m_dAngleAxisDraw = value;
                WH = true;
                XH = true;
            }
        }

        internal double m_dAmplitudeAxisRenderedAngleRad
        {
            get { return m_dAngleAxisDraw; }
        }

        internal double AmplitudeAxisRenderedAngle
        {
            get { return m_dAngleAxisDraw * 180.0 / Math.PI; }
        }

        internal double m_dAngularAxisRenderedAngleRad
        {
            get { return m_dAngleOrigin_rads; }
        }

        /// <summary>Angle origin in radians.</summary>
        internal double PI
        {
            get { return m_dAngleOrigin_rads; }
            set { m_dAngleOrigin_rads = value; }
        }

        /// <summary>Angle origin in degrees.</summary>
        internal double m_dStartAngle
        {
            get { return m_dAngleOriginUI; }
        }

        /// <summary>
        /// Applies a rotation made from the mouse wheel: the geometry is rebuilt from the new angle origin.
        /// </summary>
        internal void GNC()
        {
            GEC();
            SDC(this, this, 1024u, "");
        }

        #endregion

        #region Sizes

        internal double HI
        {
            get { return m_dAngularGridSize; }
        }

        /// <summary>Diameter of the axis circle (names of the series and legend box code).</summary>
        internal double IU
        {
            get { return m_dDrawDiameter; }
        }

        /// <summary>The axis' clip circles as the polar view made them for the stencil (graph circle, inner circle,
        /// ring between).</summary>
        [System.NonSerialized]
        internal Arction.RenderingEngine.DrawData[] m_clipCircles;

        internal double m_dRadius
        {
            get { return m_dDrawDiameter; }
        }

        internal float m_internalRadiusPixelsF
        {
            get { return (float)m_dDrawDiameter; }
        }

        /// <summary>
        /// Diameter of the axis circle when the given diameter is available for the circle and its labels:
        /// the labels, ticks, margins and the axis line take their space on both sides.
        /// </summary>
        internal override double YMC(double dAvailableDiameter)
        {
            double dDiameter = GetTitleOffset(dAvailableDiameter);
            if (dDiameter < 0)
                dDiameter = 0;
            m_dAngularGridSize = dAvailableDiameter - dDiameter;
            return dDiameter;
        }

        /// <summary>
        /// Takes the height of the labels' font, measured by the view.
        /// </summary>
        internal void PNC(float fLabelHeight)
        {
            m_nLabelsFontHeight = (int)Math.Ceiling(fLabelHeight);
        }

        internal System.Drawing.RectangleF cjlym
        {
            get { return m_rectAxisLine; }
        }

        internal System.Drawing.RectangleF m_rdNib
        {
            get { return m_rectScaleNibMin; }
        }

        internal System.Drawing.RectangleF m_rdKnob
        {
            get { return m_rectScaleNibMax; }
        }

        internal ColorRD m_fillHover
        {
            get { return new ColorRD(m_axisColor.A, m_axisColor.R, m_axisColor.G, m_axisColor.B); }
        }

        internal bool m_bUserInteraction
        {
            get { return m_bMouseInteraction; }
        }

        /// <summary>
        /// Part of the axis under the mouse after the last mouse test.
        /// </summary>
        internal ObjectType I
        {
            get
            {
                switch (m_mouseOverState)
                {
                    case n.AxisLine:
                        return ObjectType.AxisLine;
                    case n.Circle:
                        return ObjectType.Circle;
                    case n.ScaleNibMin:
                        return ObjectType.ScaleNibMin;
                    case n.ScaleNibMax:
                        return ObjectType.ScaleNibMax;
                    default:
                        return ObjectType.None;
                }
            }
        }

        #endregion

        #region Draw data (the other drawing code's names)

        internal DrawData cjlyg { get { return ZH; } }
        internal DrawData cjlyi { get { return BI; } }
        internal DrawData cjlyh { get { return AI; } }
        internal DrawData cjlxu { get { return LI; } }
        internal DrawData cjlxt { get { return II; } }
        internal DrawData cjlyj { get { return CI; } }
        internal List<DrawData> cjkna { get { return KI; } }
        internal List<DrawData> cjkmz { get { return JI; } }
        internal List<BatchTextDrawItem> cjlyl { get { return EI; } }
        internal List<BatchTextDrawItem> cjlxv { get { return MI; } }

        /// <summary>
        /// Frees the draw data; it is rebuilt on the next frame.
        /// </summary>
        internal override void GEC()
        {
            AI = BI = CI = II = LI = ZH = null;
            JI = KI = null;
            EI = MI = null;
            base.GEC();
        }

        /// <summary>
        /// Builds the angular axis' draw data for the frame (012's polar axis geometry as the engine's draw data): the axis
        /// circle (BI), the major and minor grid circles between the inner circle and the rim (KI, JI), and at each angle
        /// step (chosen so the labels fit around the circle, then rounded to 2, 5, 10, 30, 60, 90, 120 or 180 units) the
        /// grid spoke (ZH), the major tick (AI) and the angle label (EI), outside or inside the circle as the tick mark
        /// location says; also the ring the mouse turns the axis in.
        /// </summary>
        internal void ONC()
        {
            XH = false;
            LightningChart chart = m_chart;
            DrawData.DisposeAndNull(ref BI);
            DrawData.DisposeAndNull(ref ZH);
            DrawData.DisposeAndNull(ref AI);
            DrawData.Dispose(KI);
            DrawData.Dispose(JI);
            KI = JI = null;
            EI = null;
            double radius = m_dDrawDiameter / 2.0;
            if (chart == null || chart.m_rd == null || !m_bVisible || radius < 1)
                return;
            IRenderingEngine rd = chart.m_rd;
            PointFloatRD center = m_drawCenter;
            double inner = radius * m_innerCircleRadiusPercentage / 100.0;
            if (m_bAngularAxisCircleVisible)
                BI = MakeLines(rd, CirclePoints(center, radius + m_iAxisThickness / 2.0), false, m_iAxisThickness, LinePattern.Solid, 1, m_axisColor);
            if (m_majorGrid != null && m_majorGrid.m_bVisible && m_iMajorDivCount > 0)
            {
                KI = new List<DrawData>();
                JI = new List<DrawData>();
                double step = (radius - inner) / m_iMajorDivCount;
                for (int i = 0; i < m_iMajorDivCount; i++)
                {
                    AddLines(KI, MakeLines(rd, CirclePoints(center, radius - i * step), false, m_majorGrid.m_fLineWidth, m_majorGrid.m_enumPattern, m_majorGrid.m_iPatternScale, m_majorGrid.m_color));
                    if (m_minorGrid == null || !m_minorGrid.m_bVisible || m_iMinorDivCount < 2)
                        continue;
                    for (int j = 1; j < m_iMinorDivCount; j++)
                        AddLines(JI, MakeLines(rd, CirclePoints(center, radius - i * step - j * step / m_iMinorDivCount), false, m_minorGrid.m_fLineWidth, m_minorGrid.m_enumPattern, m_minorGrid.m_iPatternScale, m_minorGrid.m_color));
                }
            }
            if (m_labelsFont.m_fontWinforms == null)
                m_labelsFont.PNE();
            System.Drawing.Font font = m_labelsFont.m_fontWinforms;
            int tickLength = m_majorTickStyle != null ? m_majorTickStyle.m_iLineLength : 0;
            double tickShift = 0;
            if (m_majorTickStyle != null && m_majorTickStyle.m_enumAlignment == Alignment.Near)
                tickShift = -tickLength / 2;
            else if (m_majorTickStyle != null && m_majorTickStyle.m_enumAlignment == Alignment.Far)
                tickShift = tickLength / 2;
            double baseRadius = radius;
            double tickEnd;
            double labelRadius;
            float sampleWidth = Math.Max(1f, chart.TV != null ? chart.TV("360", font).Width : m_nLabelsFontHeight);
            double labelRoom;
            if (m_tickMarkLocation == PolarGridTickmarkLocation.Inside)
            {
                m_iDrawRadiusOuterDragArea = (int)radius;
                m_iDrawRadiusInnerDragArea = (int)(radius - m_iAxisThickness - tickLength - m_nLabelsFontHeight);
                labelRoom = m_iDrawRadiusInnerDragArea;
                baseRadius -= tickShift;
                tickEnd = baseRadius - tickLength - tickShift;
                labelRadius = tickEnd - m_nLabelsFontHeight / 2.0 - m_iLabelTickGap;
            }
            else
            {
                if (m_bAngularAxisCircleVisible)
                    baseRadius += m_iAxisThickness;
                m_iDrawRadiusInnerDragArea = (int)baseRadius;
                m_iDrawRadiusOuterDragArea = (int)(baseRadius + m_iAxisThickness + tickLength + m_nLabelsFontHeight);
                labelRoom = m_iDrawRadiusOuterDragArea;
                baseRadius += tickShift;
                tickEnd = baseRadius + tickLength + tickShift;
                labelRadius = tickEnd + m_nLabelsFontHeight / 2.0 + m_iLabelTickGap;
            }
            int unitsStep = (int)(360.0 * sampleWidth / Math.Max(1.0, labelRoom * 2 * Math.PI));
            int[] roundSteps = { 2, 5, 10, 30, 60, 90, 120, 180 };
            int stepUnits = 180;
            foreach (int roundStep in roundSteps)
            {
                if (unitsStep <= roundStep)
                {
                    stepUnits = roundStep;
                    break;
                }
            }
            double angleStep = m_angularUnitDisplay == AngularUnits.Gradians ? MathRoutines.GradsAsRadians(stepUnits) : MathRoutines.DegreesAsRadians(stepUnits);
            int count = Math.Max(1, (int)Math.Floor(2 * Math.PI / angleStep + 1e-9));
            bool bSpokes = m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible;
            bool bTicks = m_majorTickStyle != null && m_majorTickStyle.m_bVisible;
            PointFloatRD[] spokes = new PointFloatRD[count * 2];
            PointFloatRD[] ticks = new PointFloatRD[count * 2];
            EI = new List<BatchTextDrawItem>();
            for (int i = 0; i < count; i++)
            {
                double valueAngle = i * angleStep;
                double screenAngle = m_bReversed ? -valueAngle - m_dAngleOrigin_rads : valueAngle + m_dAngleOrigin_rads;
                spokes[i * 2] = OnRay(center, inner, screenAngle);
                spokes[i * 2 + 1] = OnRay(center, baseRadius, screenAngle);
                ticks[i * 2] = spokes[i * 2 + 1];
                ticks[i * 2 + 1] = OnRay(center, tickEnd, screenAngle);
                if (!m_bAngularLabelsVisible || (!bSpokes && !bTicks))
                    continue;
                string text;
                if (!m_bAutoFormatLabels)
                {
                    AxisAngleEventArguments args = new AxisAngleEventArguments(valueAngle, this);
                    AngleToString(this, args);
                    text = args.AngleAsString;
                }
                else if (m_angularUnitDisplay == AngularUnits.Gradians)
                    text = MathRoutines.RadiansAsGradsString(valueAngle);
                else if (m_angularUnitDisplay == AngularUnits.Radians)
                    text = MathRoutines.RadiansAsString(valueAngle);
                else
                    text = MathRoutines.RadiansAsDegreesString(valueAngle);
                System.Drawing.RectangleF measured = chart.TV != null ? (System.Drawing.RectangleF)chart.TV(text, font) : System.Drawing.RectangleF.Empty;
                PointFloatRD labelPoint = OnRay(center, labelRadius, screenAngle);
                EI.Add(new BatchTextDrawItem(m_majorTickStyle, this, text, new PointFloatRD((int)labelPoint.X, (int)labelPoint.Y), font, m_labelsFontColor, Alignment.Center, Alignment.Center, 270.0 + MathRoutines.RadiansAsDegrees(screenAngle), ref measured));
            }
            if (bSpokes)
                ZH = MakeLines(rd, spokes, true, m_gridOptionsAngular.m_fLineWidth, m_gridOptionsAngular.m_enumPattern, m_gridOptionsAngular.m_iPatternScale, m_gridOptionsAngular.m_color);
            if (bTicks)
                AI = MakeLines(rd, ticks, true, m_iTickMarkWidth, LinePattern.Solid, 1, m_majorTickStyle.m_color);
        }

        /// <summary>Points of a closed circle about the centre (one segment per about √(2r) pixels of arc).</summary>
        private static PointFloatRD[] CirclePoints(PointFloatRD center, double dRadius)
        {
            if (dRadius < 1.0)
                return null;
            int segments = Math.Max(8, (int)(2 * Math.PI * dRadius / Math.Sqrt(2 * dRadius)));
            PointFloatRD[] points = new PointFloatRD[segments + 1];
            for (int i = 0; i < segments; i++)
                points[i] = OnRay(center, dRadius, 2 * Math.PI * i / segments);
            points[segments] = points[0];
            return points;
        }

        /// <summary>The point at the distance from the centre on the ray of the screen angle (radians, counter-clockwise).</summary>
        private static PointFloatRD OnRay(PointFloatRD center, double distance, double angle)
        {
            return new PointFloatRD((float)(center.X + distance * Math.Cos(angle)), (float)(center.Y - distance * Math.Sin(angle)));
        }

        /// <summary>Line draw data through the points (point pairs with separateLines); null for fewer than two points.</summary>
        private DrawData MakeLines(IRenderingEngine rd, PointFloatRD[] points, bool separateLines, float width, LinePattern pattern, int patternScale, System.Drawing.Color color)
        {
            if (points == null || points.Length < 2)
                return null;
            return rd.MakeLineDrawData(points, separateLines, width, pattern, patternScale, m_bAntialiasing ? LineAntialias.Normal : LineAntialias.None, color.ToArgb(), LineJointMitering.Default, true, false);
        }

        private static void AddLines(List<DrawData> list, DrawData drawData)
        {
            if (drawData != null)
                list.Add(drawData);
        }

        internal void ublsj()
        {
            ONC();
        }

        /// <summary>Updates the label draw data before drawing.</summary>
        internal void XMC(bool bForce)
        {
            if (bForce)
                XH = true;
        }

        internal void desij(bool bForce)
        {
            XMC(bForce);
        }

        /// <summary>
        /// Builds the amplitude axis' draw data for the frame (012's polar axis geometry as the engine's draw data): along
        /// the amplitude axis' angle from the inner circle to the rim, the axis line (CI) and its rectangle, which the mouse
        /// tests too, the scale nibs at its ends, the major ticks at each division (LI) with their value labels (MI) and
        /// the minor ticks between them (II).
        /// </summary>
        internal void YEC()
        {
            WH = false;
            LightningChart chart = m_chart;
            DrawData.DisposeAndNull(ref CI);
            DrawData.DisposeAndNull(ref LI);
            DrawData.DisposeAndNull(ref II);
            MI = null;
            double radius = m_dDrawDiameter / 2.0;
            if (chart == null || chart.m_rd == null || !m_bVisible || radius < 1 || m_iMajorDivCount < 1)
                return;
            IRenderingEngine rd = chart.m_rd;
            PointFloatRD center = m_drawCenter;
            double angle = m_dAngleAxisDraw;
            double inner = radius * m_innerCircleRadiusPercentage / 100.0;
            double length = radius - inner;
            PointFloatRD start = new PointFloatRD((float)(center.X + inner), center.Y);
            PointFloatRD end = new PointFloatRD((float)(center.X + radius), center.Y);
            PointFloatRD lineMiddle = new PointFloatRD((float)(start.X + length / 2), start.Y);
            AxisRoundBase.RotatePointAround(center, ref lineMiddle, angle);
            m_rectAxisLine = new System.Drawing.RectangleF(lineMiddle.X, lineMiddle.Y, (float)length, m_iAxisThickness);
            float nibWidth = m_scaleNib != null ? m_scaleNib.m_size.Width : 0f;
            float nibHeight = m_scaleNib != null ? m_scaleNib.m_size.Height : 0f;
            PointFloatRD nibMin = new PointFloatRD(start.X + nibWidth / 2, start.Y + nibHeight / 2 - 2);
            PointFloatRD nibMax = new PointFloatRD(end.X - nibWidth / 2, end.Y + nibHeight / 2 - 2);
            AxisRoundBase.RotatePointAround(center, ref nibMin, angle);
            AxisRoundBase.RotatePointAround(center, ref nibMax, angle);
            m_rectScaleNibMin = new System.Drawing.RectangleF(nibMin.X, nibMin.Y, nibWidth, nibHeight);
            m_rectScaleNibMax = new System.Drawing.RectangleF(nibMax.X, nibMax.Y, nibWidth, nibHeight);
            m_dAngleScaleNib = angle * 180.0 / Math.PI;
            PointFloatRD[] line = { start, end };
            AxisRoundBase.RotatePointAround(center, ref line[0], angle);
            AxisRoundBase.RotatePointAround(center, ref line[1], angle);
            CI = MakeLines(rd, line, false, m_iAxisThickness, LinePattern.Solid, 1, m_axisColor);

            int majorLength = m_majorTickStyle != null ? m_majorTickStyle.m_iLineLength : 0;
            int minorLength = m_minorTickStyle != null ? m_minorTickStyle.m_iLineLength : 0;
            double majorShift = m_iAxisThickness + (m_majorTickStyle == null ? 0 : m_majorTickStyle.m_enumAlignment == Alignment.Near ? -majorLength / 2 : m_majorTickStyle.m_enumAlignment == Alignment.Far ? majorLength / 2 : 0);
            double minorShift = m_iAxisThickness + (m_minorTickStyle == null ? 0 : m_minorTickStyle.m_enumAlignment == Alignment.Near ? -minorLength / 2 : m_minorTickStyle.m_enumAlignment == Alignment.Far ? minorLength / 2 : 0);
            double pixelStep = length / m_iMajorDivCount;
            double valueStep = (m_dMaxAmplitude - m_dMinAmplitude) / m_iMajorDivCount;
            bool bMajor = m_majorTickStyle != null && m_majorTickStyle.m_bVisible;
            bool bMinor = m_minorTickStyle != null && m_minorTickStyle.m_bVisible && m_iMinorDivCount > 1;
            List<PointFloatRD> majorTicks = new List<PointFloatRD>();
            List<PointFloatRD> minorTicks = new List<PointFloatRD>();
            MI = new List<BatchTextDrawItem>();
            if (m_labelsFont.m_fontWinforms == null)
                m_labelsFont.PNE();
            System.Drawing.Font font = m_labelsFont.m_fontWinforms;
            int decimals = valueStep > 0 ? Math.Max(0, Math.Min(15, (int)Math.Ceiling(-Math.Log10(valueStep)))) : 0;
            for (int i = 0; i <= m_iMajorDivCount; i++)
            {
                float x = (float)(start.X + i * pixelStep) - 0.5f;
                float y = (float)(center.Y - majorShift);
                if (bMajor)
                {
                    majorTicks.Add(Rotated(center, x, y, angle));
                    majorTicks.Add(Rotated(center, x, y - majorLength - m_iAxisThickness, angle));
                }
                if (bMinor && i < m_iMajorDivCount)
                {
                    for (int j = 1; j < m_iMinorDivCount; j++)
                    {
                        float minorX = (float)(x + j * pixelStep / m_iMinorDivCount);
                        minorTicks.Add(Rotated(center, minorX, (float)(center.Y - minorShift), angle));
                        minorTicks.Add(Rotated(center, minorX, (float)(center.Y - minorShift - minorLength), angle));
                    }
                }
                if (!m_bAmplitudeLabelsVisible)
                    continue;
                double value = m_dMinAmplitude + i * valueStep;
                string text;
                if (!m_bAutoFormatLabels)
                {
                    AxisAmplitudeEventArguments args = new AxisAmplitudeEventArguments(value, this);
                    ValueToString(this, args);
                    text = args.ValueAsString;
                }
                else
                    text = value.ToString("F" + decimals);
                System.Drawing.RectangleF measured = chart.TV != null ? (System.Drawing.RectangleF)chart.TV(text, font) : System.Drawing.RectangleF.Empty;
                MI.Add(new BatchTextDrawItem(m_majorTickStyle, this, text, Rotated(center, x, y - majorLength - m_iAxisThickness - 4 - m_iLabelTickGap, angle), font, m_labelsFontColor, Alignment.Center, Alignment.Center, angle * 180.0 / Math.PI, ref measured));
            }
            if (bMajor)
                LI = MakeLines(rd, majorTicks.ToArray(), true, m_iTickMarkWidth, LinePattern.Solid, 1, m_majorTickStyle.m_color);
            if (bMinor)
                II = MakeLines(rd, minorTicks.ToArray(), true, m_iTickMarkWidth, LinePattern.Solid, 1, m_minorTickStyle.m_color);
        }

        /// <summary>The point (x, y) turned about the centre by the angle (radians, counter-clockwise on screen).</summary>
        private static PointFloatRD Rotated(PointFloatRD center, float x, float y, double angle)
        {
            PointFloatRD point = new PointFloatRD(x, y);
            AxisRoundBase.RotatePointAround(center, ref point, angle);
            return point;
        }

        internal void ublsm()
        {
            YEC();
        }

        #endregion

        #region Coordinate conversion

        /// <summary>
        /// Screen point to angle (radians) and amplitude, with the amplitude range over the given radius.
        /// </summary>
        internal void NNC(int x, int y, double dRadius, out double dAngle, out double dAmplitude, bool bDegrees)
        {
            CoordToValue(x, y, dRadius, out dAngle, out dAmplitude);
            if (bDegrees)
                dAngle = dAngle * 180.0 / Math.PI;
        }

        internal void SHC(int x, int y, double dRadius, out double dAngle, out double dAmplitude)
        {
            CoordToValue(x, y, dRadius, out dAngle, out dAmplitude);
        }

        internal void CartesianToPolarRelative(int x, int y, double dRadius, out double dAngle, out double dAmplitude)
        {
            CoordToValue(x, y, dRadius, out dAngle, out dAmplitude);
        }

        /// <summary>
        /// Screen point to angle in degrees and amplitude.
        /// </summary>
        internal void ConvertPixelsToAngleDegree(int x, int y, double dRadius, out double dAngle, out double dAmplitude)
        {
            CoordToValue(x, y, dRadius, out dAngle, out dAmplitude);
            dAngle = dAngle * 180.0 / Math.PI;
        }

        /// <summary>The mouse is over the angular axis circle (the view's wheel rotates the axis there).</summary>
        internal bool DNC(int x, int y)
        {
            return MouseOverAngularAxisCircle(x, y);
        }

        /// <summary>The mouse is over the amplitude axis line (the view's wheel pans or zooms the axis there).</summary>
        internal bool CNC(int x, int y)
        {
            return MouseOverAmplitudeAxisLine(x, y);
        }

        /// <summary>Diameter of the axis circle in pixels (the event markers take half of it as the radius).</summary>
        internal double AmplitudeInternal
        {
            get { return m_dDrawDiameter; }
        }

        /// <summary>
        /// Screen point to angle (radians) and amplitude on a circle of the given radius (the event markers' drag).
        /// </summary>
        internal void ConvertPointToPolar(int x, int y, double radius, out double angle, out double amplitude, bool bUseDip)
        {
            if (bUseDip)
            {
                x = (int)Math.Round(DpiHelper.DipToPx((double)x, true));
                y = (int)Math.Round(DpiHelper.DipToPx((double)y, false));
            }
            CoordToValue(x, y, radius, out angle, out amplitude);
        }

        internal override double RotationRadians
        {
            get { return m_dAngleOrigin_rads; }
        }

        /// <summary>Angle in radians and amplitude to a screen point (012's series name).</summary>
        internal PointFloat YFC(double dAngleRadians, double dAmplitude)
        {
            return m_ValueToCoord(dAngleRadians, dAmplitude);
        }

        /// <summary>
        /// Position of a sector's title: in the middle of the sector's angle span, at the title's radial offset
        /// share between the sector's amplitudes, moved by the title's offset (011 calls it ifduh).
        /// </summary>
        internal PointFloat PolarCoordinateToWindowCoordinate(Arction.Wpf.Charting.Titles.PolarSectorTitle title)
        {
            Arction.Wpf.Charting.SeriesPolar.Sector sector = title.F as Arction.Wpf.Charting.SeriesPolar.Sector;
            if (sector == null)
                return m_drawCenter;
            double angle = (sector.m_dBeginAngle + sector.m_dEndAngle) / 2.0;
            double amplitude = sector.m_dMinAmplitude + (sector.m_dMaxAmplitude - sector.m_dMinAmplitude) * title.m_iRadialOffsetPercentage / 100.0;
            PointFloat p = m_ValueToCoord(angle, amplitude);
            if (title.m_pointOffset != null)
            {
                p.X += title.m_pointOffset.m_iX;
                p.Y += title.m_pointOffset.m_iY;
            }
            return p;
        }

        internal PointFloat ifduh(Arction.Wpf.Charting.Titles.PolarSectorTitle title)
        {
            return PolarCoordinateToWindowCoordinate(title);
        }

        /// <summary>
        /// Angle in degrees and amplitude to a screen point.
        /// </summary>
        internal PointFloat PolarToCartesian(double dAngle, double dAmplitude)
        {
            return m_ValueToCoord(dAngle * Math.PI / 180.0, dAmplitude);
        }

        /// <summary>
        /// Angle in degrees and amplitude to a screen point, with the amplitude range given; false when the
        /// point falls outside the axis circle.
        /// </summary>
        internal bool ConvertPolarCoordinatesToWindowCoordinatesWithClip(double dAngle, double dAmplitude, double dMin, double dMax, out float x, out float y, bool bClip)
        {
            double dSavedMin = m_dMinAmplitude;
            double dSavedMax = m_dMaxAmplitude;
            m_dMinAmplitude = dMin;
            m_dMaxAmplitude = dMax;
            PointFloat p = m_ValueToCoord(dAngle * Math.PI / 180.0, dAmplitude);
            m_dMinAmplitude = dSavedMin;
            m_dMaxAmplitude = dSavedMax;
            x = p.X;
            y = p.Y;
            bool bInside = dMin <= dAmplitude && dAmplitude <= dMax;
            if (bClip && !bInside)
                return false;
            return bInside;
        }

        internal void GetZoomedLimits(out double dMin, out double dMax)
        {
            dMin = m_dMinAmplitude;
            dMax = m_dMaxAmplitude;
        }

        /// <summary>
        /// Linear map of the amplitude to the distance from the center: distance = offset + amplitude * scale.
        /// </summary>
        internal void bgvwq(out double dOffset, out double dScale)
        {
            double dRadius = m_dDrawDiameter / 2.0;
            double dInner = dRadius * m_innerCircleRadiusPercentage / 100.0;
            double dRange = m_dMaxAmplitude - m_dMinAmplitude;
            dScale = dRange != 0 ? (dRadius - dInner) / dRange : 0;
            if (m_bAmplitudeReversed)
            {
                dScale = -dScale;
                dOffset = dRadius - m_dMinAmplitude * dScale;
            }
            else
            {
                dOffset = dInner - m_dMinAmplitude * dScale;
            }
        }

        /// <summary>
        /// Angle in degrees and amplitude to a screen point with the map of <see cref="bgvwq"/>.
        /// </summary>
        internal void bgvwr(double dAngle, double dAmplitude, double dOffset, double dScale, out float x, out float y)
        {
            double dDistance = dOffset + dAmplitude * dScale;
            double dTheta = dAngle * Math.PI / 180.0;
            dTheta = m_bReversed ? -dTheta - m_dAngleOrigin_rads : dTheta + m_dAngleOrigin_rads;
            x = (float)(m_drawCenter.X + dDistance * Math.Cos(dTheta));
            y = (float)(m_drawCenter.Y - dDistance * Math.Sin(dTheta));
        }

        /// <summary>
        /// Polar series point to a screen point.
        /// </summary>
        internal PointFloat ValueToCoord(PolarSeriesPoint point, bool bUseDip)
        {
            return m_ValueToCoord(point.Angle * Math.PI / 180.0, point.Amplitude);
        }

        internal PointFloat ValueToCoord(PointPolar point, bool bUseDip)
        {
            return m_ValueToCoord(point.Angle * Math.PI / 180.0, point.Amplitude);
        }

        /// <summary>
        /// Screen point to a polar point (angle in degrees, amplitude).
        /// </summary>
        internal PointPolar CoordToValue(PointFloat coord, bool bUseDip)
        {
            double dAngle;
            double dAmplitude;
            CoordToValue((int)Math.Round(coord.X), (int)Math.Round(coord.Y), m_dDrawDiameter / 2.0, out dAngle, out dAmplitude);
            return new PointPolar(dAngle * 180.0 / Math.PI, dAmplitude);
        }

        // The conversions under 012's polar annotation's names (angles in radians).
        internal double RadiusPixels
        {
            get { return m_dDrawDiameter; }
        }

        internal void CurveGetAxisValues(int x, int y, double dRadius, out double dAngle, out double dAmplitude)
        {
            CoordToValue(x, y, dRadius, out dAngle, out dAmplitude);
        }

        internal PointFloat CalcCaptureScreenCoordinates(double dAngle, double dAmplitude)
        {
            return m_ValueToCoord(dAngle, dAmplitude);
        }

        /// <summary>Offset of the next sector title layout.</summary>
        internal double CalculateLayoutOffset(double dOffset)
        {
            return dOffset + m_dOffset;
        }

        #endregion
    }
}
