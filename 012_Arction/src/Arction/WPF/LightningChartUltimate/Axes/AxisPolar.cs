/*
 * Builds the render geometry of one polar chart axis: the angular scale (outer circle, concentric
 * grid rings, spokes, ticks and angle labels) and the radial amplitude scale (axis line, ticks,
 * scale nibs and value labels). Each Calculate method first clears the objects it owns, then works
 * in screen pixels around m_drawCenter with Y growing downward, and hands point arrays and line
 * styles to B.m_rd, storing what it returns in BU, AU, CU, EU, FU and LU, or in HU, GU, DU and KU.
 * Amplitude geometry is laid out along a horizontal line to the right of the center and then
 * turned to its final angle by CalculateAxisInterlacing. CalculateAmplitudeProperties takes a
 * running rAngleAxis by reference and, on a full run, advances it by one share of the full turn,
 * so calling it once per axis spaces the axes evenly. Both methods clear a flag (ZT or YT) only
 * when they run to the end.
 */
using System;
using Arction.RenderingDefinitions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewPolar;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;

namespace Arction.Wpf.Charting.Axes
{
	/// <summary>
	/// Polar axis class.
	/// </summary>
	[Description("Polar axis class.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class AxisPolar : AxisPolarBase
	{
        /// <summary>
        /// Clears XM on every polar axis the owner already lists before constructing this one; the
        /// internal constructor below sets XM on the new axis instead.
        /// </summary>
        public AxisPolar(ViewPolar owner)
			: base(owner)
		{
			if (owner != null)
			{
				foreach (AxisPolar obj in owner.m_listAxesPolar)
				{
					obj.XM = false;
				}
			}
			Construct();
		}

        /// <summary>
        /// for internal use only
        /// </summary>
        internal AxisPolar(ViewPolar owner, bool bSecondaryAxis)
			: base(owner)
		{
			XM = true;
			Construct();
		}

		public AxisPolar()
		{
			Construct();
		}


		internal void CalculateAngularProperties(double dMaxAmplitude)
		{
			// Without the chart or its renderer nothing is built, and the previously built objects
			// are kept, since this check comes before they are cleared.
			if (B == null || B.m_rd == null)
			{
				return;
			}
			// Drops the last built geometry so that a hidden axis or an amplitude below 1.0 leaves
			// all five outputs null.
			BU = null;
			EU = null;
			AU = null;
			FU = null;
			CU = null;
			dMaxAmplitude = THC(dMaxAmplitude);
			if (!m_bVisible)
			{
				return;
			}
			int iMajorTickLength = 0;
			if (m_majorTickStyle != null)
			{
				iMajorTickLength = m_majorTickStyle.m_iLineLength;
			}
            if (m_labelsFont.m_fontWinforms == null)
            {
                m_labelsFont.VLD();
            }
            // Measures a fixed sample string in the label font; its width is used below to
            // estimate how many angle labels fit around the circle.
            m_rectTextMeasured = (RectangleF)B.TV(global::A.DK.B(37246), m_labelsFont.m_fontWinforms);
            if (dMaxAmplitude < 1.0)
			{
				return;
			}
			//Circle
			if (m_bAngularAxisCircleVisible)
			{
                PointFloat[] pointFs = null;
				RectangleF rf = new RectangleF();
                double dAxisThickness = m_iAxisThickness;
				// The outer circle's radius is half of dMaxAmplitude, which is treated as a
				// diameter, plus the axis thickness, swept through the full 0 to 2π range.
				FU = B.m_rd.HI(m_drawCenter, 0.0, 2 * Math.PI, 0, 0, dMaxAmplitude / 2 + dAxisThickness, m_axisColor, m_axisColor, m_iAxisThickness, ref pointFs, ref rf);
			}
			double dMaxAmplitudeOuter = dMaxAmplitude;
			//Divisions and circles
			if (m_majorGrid != null && m_majorGrid.m_bVisible)
			{
				BU = new List<global::A.XI>();
				AU = new List<global::A.XI>();
                // Ring spacing in diameter units: the span between the full diameter IU and the
                // inner circle, split into major divisions. Example: IU 200, inner circle 20
                // percent, 4 divisions gives (200 - 40) / 4 = 40, so rings of diameter 200, 160,
                // 120 and 80; the inner circle at 40 is not drawn by this loop.
                double radiusStep = (IU - m_innerCircleRadiusPercentage * IU / 100) / m_iMajorDivCount;
				LineStyle majorGridStyle = new LineStyle(null);
				majorGridStyle.m_color = m_majorGrid.m_color;
				majorGridStyle.m_enumPattern = m_majorGrid.m_enumPattern;
				majorGridStyle.m_iPatternScale = m_majorGrid.m_iPatternScale;
				majorGridStyle.m_fWidth = m_majorGrid.m_fLineWidth;
				LineStyle minorGridStyle = new LineStyle(null);
				if (m_minorGrid != null)
				{
					minorGridStyle.m_color = m_minorGrid.m_color;
					minorGridStyle.m_enumPattern = m_minorGrid.m_enumPattern;
					minorGridStyle.m_iPatternScale = m_minorGrid.m_iPatternScale;
					minorGridStyle.m_fWidth = m_minorGrid.m_fLineWidth;
				}
				for (int i1 = 0; i1 < m_iMajorDivCount; i1++)
				{
					// Radii are halved because IU and radiusStep are diameters; DrawCircleR
					// returns null for radii under one pixel, and that ring is skipped.
					PointFloat[] array = DrawCircleR(m_drawCenter, (IU - i1 * radiusStep) / 2);
					//Major grid
					if (array != null)
					{
                        BU.Add(B.m_rd.ZG(array, false, majorGridStyle, true, false));
                    }
					//Minor grid
					if (m_minorGrid != null && m_minorGrid.m_bVisible)
					{
                        // Minor rings split one major step: with m_iMinorDivCount 4 and a step of
                        // 40 they fall 10, 20 and 30 below each major ring's diameter, and any
                        // that reach zero or below are skipped.
                        double dMinorDivRadius = (double)(radiusStep / m_iMinorDivCount);
						for (int i2 = 1; i2 < m_iMinorDivCount; i2++)
						{
                            double radius = IU - i1 * radiusStep - i2 * dMinorDivRadius;
							if (0 < radius)
							{
								array = DrawCircleR(m_drawCenter, radius / 2);
								if (array != null)
								{
                                    AU.Add(B.m_rd.ZG(array, false, minorGridStyle, true, false));
                                }
							}
						}
					}
				}
			}
			//Text, Ticks and Angles
			double dMaxAmplitudeBase = dMaxAmplitudeOuter / 2;
			double dMaxAmplitudeInner = 1.0;
			if (m_tickMarkLocation == PolarGridTickmarkLocation.Inside)
			{
                // Inside ticks: the drag band runs from the base radius inward by axis thickness,
                // tick length and one font height, and the label-count estimate uses the inner,
                // shorter circumference.
                m_iDrawRadiusOuterDragArea = (int)dMaxAmplitudeBase;
                m_iDrawRadiusInnerDragArea = (int)(dMaxAmplitudeBase - m_iAxisThickness - iMajorTickLength - m_labelsFont.Height);
                dMaxAmplitudeInner = m_iDrawRadiusInnerDragArea * 2 * Math.PI / m_rectTextMeasured.Width;
			}
			else if (m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
			{
                // Outside ticks start beyond the outer circle when it is drawn, and the estimate
                // uses the outer drag radius.
                if (m_bAngularAxisCircleVisible)
				{
					dMaxAmplitudeBase += m_iAxisThickness;
				}
                m_iDrawRadiusInnerDragArea = (int)dMaxAmplitudeBase;
                m_iDrawRadiusOuterDragArea = (int)(dMaxAmplitudeBase + m_iAxisThickness + iMajorTickLength + m_labelsFont.Height);
                dMaxAmplitudeInner = m_iDrawRadiusOuterDragArea * 2 * Math.PI / m_rectTextMeasured.Width;
			}
			// The estimated label count gives a first angle step, which is snapped up to the
			// nearest of 2, 5, 10, 30, 60, 90, 120 or 180 degrees. Example: a 628 pixel
			// circumference and 40 pixel text fit 15.7 labels, giving 0.400 rad, about 22.9
			// degrees, truncated to 22 and snapped to 30.
			double angleStep = (2 * Math.PI) / (double)dMaxAmplitudeInner;
			// Whole degrees are taken modulo 360, so a step of 400 degrees becomes 40 before
			// snapping.
			int z = (int)MathRoutines.RadiansAsDegrees(angleStep) % 360;
			if (z <= 2)
			{
				z = 2;
			}
			else if (z <= 5)
			{
				z = 5;
			}
			else if (z <= 10)
			{
				z = 10;
			}
			else if (z <= 30)
			{
				z = 30;
			}
			else if (z <= 60)
			{
				z = 60;
			}
			else if (z <= 90)
			{
				z = 90;
			}
			else if (z <= 120)
			{
				z = 120;
			}
			else
			{
				z = 180;
			}
			// The snapped number is read as degrees or as gradians depending on the display unit;
			// the Radians setting also reads it as degrees, so radian labels sit at round degree
			// positions.
			if (m_angularUnitDisplay == AngularUnits.Degrees)
			{
				angleStep = MathRoutines.DegreesAsRadians(z);
			}
			else if (m_angularUnitDisplay == AngularUnits.Gradians)
			{
				angleStep = MathRoutines.GradsAsRadians(z);
			}
			else if (m_angularUnitDisplay == AngularUnits.Radians)
			{
				angleStep = MathRoutines.DegreesAsRadians(z);
			}
			// The spoke count is the number of whole steps in a full turn, at least one; a 30
			// degree step gives 12. Each spoke needs two endpoints in each scratch array.
			dMaxAmplitudeInner = Math.Floor((2 * Math.PI) / angleStep);
			if (dMaxAmplitudeInner < 1.0)
			{
				dMaxAmplitudeInner = 1;
			}
			PointFloat[] lineEndpointsMajorTickScratch = new PointFloat[(int)dMaxAmplitudeInner * 2];
            PointFloat[] lineEndpointsGridLineScratch = new PointFloat[(int)dMaxAmplitudeInner * 2];
			// OU is the starting angle; a reversed axis negates both the start and the step so the
			// spokes advance clockwise on screen.
			double angle = OU;
			double angle2 = angle;
			if (m_bReversed)
			{
				angle2 = -angle2;
				angleStep = -angleStep;
			}
			//Radii
            double tickEndRadius = dMaxAmplitudeBase;
            double labelRadius = dMaxAmplitudeBase;
            double dTickStyleAlignment = 0.0;
            if (m_majorTickStyle != null)
			{
				if (m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
                    // Near and Far shift the tick by half its length, integer-divided, in opposite
                    // directions; Center leaves it in place.
                    dTickStyleAlignment = -iMajorTickLength / 2;
				}
				else if (m_majorTickStyle.m_enumAlignment == Alignment.Far)
				{
                    dTickStyleAlignment = iMajorTickLength / 2;
				}
				else if (m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					dTickStyleAlignment = 0.0;
				}
			}
			if (m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
			{
                // Outside: ticks run outward from the base radius, and labels sit half a font
                // height plus the tick gap beyond the tick ends.
                dMaxAmplitudeBase += dTickStyleAlignment;
                tickEndRadius += iMajorTickLength + dTickStyleAlignment;
                labelRadius = tickEndRadius + m_labelsFont.Height / 2 + m_iLabelTickGap;
			}
			else if (m_tickMarkLocation == PolarGridTickmarkLocation.Inside)
			{
                // Inside mirrors this, with tick ends and labels moving toward the center.
                dMaxAmplitudeBase -= dTickStyleAlignment;
                tickEndRadius -= iMajorTickLength + dTickStyleAlignment;
                labelRadius = tickEndRadius - m_labelsFont.Height / 2 - m_iLabelTickGap;
			}
			LU = new List<global::A.HH>();
			// dMaxAmplitude is a diameter, so dividing by 200 turns the percentage into a radius:
			// diameter 400 at 25 percent gives 50.
			double innerCircleRadius = dMaxAmplitude * m_innerCircleRadiusPercentage / 200;
			if ((m_majorTickStyle != null && m_majorTickStyle.m_bVisible) || (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible))
			{
				// Each spoke fills slots m*2 and m*2+1 of both scratch arrays: the tick runs from
				// the base radius to tickEndRadius, the grid line from the inner circle to the
				// base radius. Y is subtracted because screen Y grows downward.
				for (int m = 0; m < dMaxAmplitudeInner; m++)
				{
					PointFloat textPoint = new PointFloat();
					float fCos = (float)Math.Cos(angle2);
					float fSin = (float)Math.Sin(angle2);
					PointFloat lineEnd = new PointFloat((float)(m_drawCenter.X + dMaxAmplitudeBase * fCos), (float)(m_drawCenter.Y - dMaxAmplitudeBase * fSin));
					lineEndpointsMajorTickScratch[m * 2] = lineEnd;
					lineEndpointsGridLineScratch[m * 2 + 1] = lineEnd;
					lineEnd = new PointFloat((float)(m_drawCenter.X + innerCircleRadius * fCos), (float)(m_drawCenter.Y - innerCircleRadius * fSin));
                    lineEndpointsGridLineScratch[m * 2] = lineEnd;
					lineEnd = new PointFloat((float)(m_drawCenter.X + tickEndRadius * fCos), (float)(m_drawCenter.Y - tickEndRadius * fSin));
					lineEndpointsMajorTickScratch[m * 2 + 1] = lineEnd;
					if (m_bAngularLabelsVisible)
					{
                        textPoint.X = (int)(m_drawCenter.X + labelRadius * fCos);
                        textPoint.Y = (int)(m_drawCenter.Y - labelRadius * fSin);
						// The label shows the angle measured from the start angle rather than the
						// absolute drawing angle; a start of 0 with a 30 degree step reads 0, 30,
						// 60 and so on.
						double angleAsRadians = 0.0;
						if (m_bReversed)
						{
							angleAsRadians = Math.Abs(-angle - angle2);
						}
						else
						{
							angleAsRadians = Math.Abs(angle - angle2);
						}
						string text1 = "";
						// Without auto formatting, the AngleToString handler supplies each label's
						// text.
						if (!m_bAutoFormatLabels)
						{
							AxisAngleEventArguments angleEventArgs = new AxisAngleEventArguments(angleAsRadians, this);
							AngleToString(this, angleEventArgs);
							text1 = angleEventArgs.AngleAsString;
						}
						else if (m_angularUnitDisplay == AngularUnits.Degrees)
						{
							text1 = MathRoutines.RadiansAsDegreesString(angleAsRadians);
						}
						else if (m_angularUnitDisplay == AngularUnits.Gradians)
						{
							text1 = MathRoutines.RadiansAsGradsString(angleAsRadians);
						}
						else if (m_angularUnitDisplay == AngularUnits.Radians)
						{
							text1 = MathRoutines.RadiansAsString(angleAsRadians);
						}
						Font font1 = m_labelsFont.m_fontWinforms;
                        if (m_labelsFont.m_fontWinforms == null)
                        {
                            m_labelsFont.VLD();
                        }
                        // Each label is measured again so its text object gets its own size, and
                        // it is rotated by 270 degrees plus the spoke angle so it turns with its
                        // spoke.
                        m_rectTextMeasured = (RectangleF)B.TV(text1, font1);
						global::A.HH strF3 = new global::A.HH(m_majorTickStyle, null, text1, textPoint, font1, m_labelsFontColor, Alignment.Center, Alignment.Center, (270.0 + MathRoutines.RadiansAsDegrees(angle2)), ref m_rectTextMeasured);
						LU.Add(strF3);
					}
					angle2 += angleStep;
				}
			}
			//Major ticks
			if (m_majorTickStyle != null)
			{
				if (m_majorTickStyle.m_bVisible)
				{
					LineStyle lineStyles = new LineStyle(null);
					lineStyles.m_color = m_majorTickStyle.m_color;
					lineStyles.m_fWidth = m_iTickMarkWidth;
					// All ticks go to the renderer as one batch of segment pairs; their width
					// comes from m_iTickMarkWidth, not from the tick style.
					EU = B.m_rd.ZG(lineEndpointsMajorTickScratch, true, lineStyles, true, false);
				}
			}
			if (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible)
			{
				LineStyle lineStyles = new LineStyle(null);
				lineStyles.m_color = m_gridOptionsAngular.m_color;
				lineStyles.m_enumPattern = m_gridOptionsAngular.m_enumPattern;
				lineStyles.m_iPatternScale = m_gridOptionsAngular.m_iPatternScale;
				lineStyles.m_fWidth = m_gridOptionsAngular.m_fLineWidth;
				// Grid spokes reuse the endpoints from the spoke loop, which ran because the same
				// visibility condition guarded it.
				CU = B.m_rd.ZG(lineEndpointsGridLineScratch, true, lineStyles, true, false);
			}
			// Reached only after a full rebuild; the early returns above leave ZT as it was.
			ZT = false;
		}


		/// <summary>
		/// Returns a closed polyline around drawCenter, or null for radii below one pixel. The
		/// segment count 2πr / √(2r) equals π√(2r): r = 50 gives 2π·50 / 10 = 31 segments and 32
		/// points, the last repeating the first.
		/// </summary>
		private PointFloat[] DrawCircleR(PointFloat drawCenter, double dRadius)
		{
			if (dRadius < 1.0)
			{
				return null;
			}
            int x = (int)((2 * Math.PI * dRadius) / Math.Sqrt(2 * dRadius));
			if (x < 1)
			{
				return null;
			}
            double angleStep = 2 * 3.1415926535897931 / x;
            PointFloat[] pointFsx = new PointFloat[x + 1];
            float xScratch = drawCenter.X;
            float yScratch = drawCenter.Y;
            //Angle
            double angle = 0;
            // Calculate Point1
            float xx = (float)Math.Cos(angle);
            float yy = (float)Math.Sin(angle);
            float pointStartX = (float)(xScratch + xx * dRadius);
            float pointStartY = (float)(yScratch - yy * dRadius);
            // Fill array
            for (int i = 0; i < x; i++)
			{
				// Calculate Point2
                pointStartX = (float)(xScratch + Math.Cos(angle) * dRadius);
                pointStartY = (float)(yScratch - Math.Sin(angle) * dRadius);
				pointFsx[i].X = pointStartX;
				pointFsx[i].Y = pointStartY;
				angle += angleStep;
			}
			// Close the shape
			pointFsx[x].X = pointFsx[0].X;
			pointFsx[x].Y = pointFsx[0].Y;
			return pointFsx;
		}

		/// <summary>
		/// for internal use only
		/// </summary>
		internal void CalculateMargin(float dMarginV)
		{
			// JU is twice the radial band taken by outer margin, label height, tick length, axis
			// thickness and inner margin, one band on each side of the center: 5 + 12 + 6 + 2 + 5
			// gives 60.
			if (m_majorTickStyle != null)
			{
				JU = (m_iMarginOuter + dMarginV + m_majorTickStyle.m_iLineLength + m_iAxisThickness + m_iMarginInner) * 2;
			}
			else
			{
				JU = (m_iMarginOuter + dMarginV + m_iAxisThickness + m_iMarginInner) * 2;
			}
		}

		/// <summary>
		/// Builds the radial scale for one of iPolarAxes axes. rAngleAxis holds this axis's angle
		/// on entry; after a full run it has moved on by 2π / iPolarAxes for the next axis, while
		/// an early return leaves it unchanged.
		/// </summary>
		internal virtual void CalculateAmplitudeProperties(double dMaxAmplitude, int iPolarAxes, ref double rAngleAxis)
		{
			HU = null;
			GU = null;
			DU = null;
			//
			if (B == null)
			{
				return;
			}
			double angleStep = (2 * Math.PI) / iPolarAxes;
			if (m_labelsFont.m_fontWinforms == null)
			{
				m_labelsFont.VLD();
			}
			// The sample text height feeds CalculateMargin before the visibility check, so JU is
			// updated even for a hidden axis.
			m_rectTextMeasured = (RectangleF)B.TV(global::A.DK.B(27945), m_labelsFont.m_fontWinforms);
			CalculateMargin(m_rectTextMeasured.Height);
			dMaxAmplitude = THC(dMaxAmplitude);
			if (!m_bVisible || dMaxAmplitude < 1.0)
			{
				return;
			}
			PointFloat[] lineEndpoints = new PointFloat[2];
			// Major ticks need one endpoint pair per division boundary and minor ticks
			// m_iMinorDivCount - 1 pairs per division: 5 major and 4 minor divisions give 12 and
			// 30 points.
			PointFloat[] lineEndpointsMajorTickScratch = (PointFloat[])Array.CreateInstance(typeof(PointFloat), (m_iMajorDivCount + 1) * 2);
            PointFloat[] lineEndpointsMinorTickScratch = (PointFloat[])Array.CreateInstance(typeof(PointFloat), m_iMajorDivCount * (m_iMinorDivCount - 1) * 2);
			double minMaxDifference = m_dMaxAmplitude - m_dMinAmplitude;
			double innerCircleRadius = dMaxAmplitude * m_innerCircleRadiusPercentage / 200;
            // paddingDraw is the radial length of the axis from the inner circle to the outer
            // edge; majorDivCount holds the pixel length of one major division and minorDivCount
            // the value span of one.
            double paddingDraw = dMaxAmplitude / 2 - innerCircleRadius;
            double majorDivCount = paddingDraw / m_iMajorDivCount;
			double minorDivCount = minMaxDifference / m_iMajorDivCount;
			//
			lineEndpoints[0] = new PointFloat((float)(m_drawCenter.X + innerCircleRadius), m_drawCenter.Y);
			lineEndpoints[1] = new PointFloat((float)(m_drawCenter.X + innerCircleRadius + paddingDraw), m_drawCenter.Y);
            //
            m_rectAxisLine = new RectangleF(lineEndpoints[0].X + (float)paddingDraw / 2, lineEndpoints[0].Y, (float)paddingDraw, m_iAxisThickness);
            //
            if (m_bReversed)
			{
				// OU is added, or subtracted when reversed, only while this axis is laid out; it
				// is taken off again after the tick loop.
				rAngleAxis = rAngleAxis - OU;
			}
			else
			{
				rAngleAxis = rAngleAxis + OU;
			}
			m_dAngleAxisDraw = rAngleAxis;
            //When rotating need to draw rect from the correct top point.
            PointFloat rectPointTranslate;
            //Amplitude axis line
            rectPointTranslate = new PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
			CalculateAxisInterlacing(m_drawCenter, ref rectPointTranslate, m_dAngleAxisDraw);
			m_rectAxisLine.Location = new PointF(rectPointTranslate.X, rectPointTranslate.Y);

			//Scale nibs
			float nibWidth = m_scaleNib.m_size.Width;
			float nibHeight = m_scaleNib.m_size.Height;
			// Nib rectangles are inset by half a nib width from each end of the axis and moved
			// down by half a nib height less 2 pixels, before rotation.
			PointFloat rectMinPointTranslate = new PointFloat(lineEndpoints[0].X + nibWidth / 2, lineEndpoints[0].Y + nibHeight / 2 - 2);
			PointFloat rectMaxPointTranslate = new PointFloat(lineEndpoints[1].X - nibWidth / 2, lineEndpoints[1].Y + nibHeight / 2 - 2);
			//Min nib
			CalculateAxisInterlacing(m_drawCenter, ref rectMinPointTranslate, rAngleAxis);
			m_rectScaleNibMin = new RectangleF(rectMinPointTranslate.X, rectMinPointTranslate.Y, nibWidth, nibHeight);
			//Max nib
			CalculateAxisInterlacing(m_drawCenter, ref rectMaxPointTranslate, rAngleAxis);
			m_rectScaleNibMax = new RectangleF(rectMaxPointTranslate.X, rectMaxPointTranslate.Y, nibWidth, nibHeight);

			//Main Line
			CalculateAxisInterlacing(m_drawCenter, ref lineEndpoints[0], rAngleAxis);
			CalculateAxisInterlacing(m_drawCenter, ref lineEndpoints[1], rAngleAxis);
			m_dAngleScaleNib = MathRoutines.RadiansAsDegrees(rAngleAxis);
		    int majorTickLength = 0;
            float startXscratch,
                   startYscratch;
			KU = new List<global::A.HH>();
			float textTX = 0,
				   textTY = 0;
			//Calculate offsets to start of ticks.
			double iXoffset2 = m_iAxisThickness;
			int ticksArrayPos = 0;
			// Half a value step of slack past the maximum keeps the last tick despite
			// floating-point accumulation: min 0, max 100, step 20 gives 0 to 100 and stops at
			// 120, which exceeds 110.
			double dMaxAmplitudeInner = m_dMaxAmplitude + minorDivCount / 2;
			int iArraySize = lineEndpointsMajorTickScratch.Length;
			//Major ticks.
			if (m_majorTickStyle != null)
			{
				majorTickLength = m_majorTickStyle.m_iLineLength;
				switch (m_majorTickStyle.m_enumAlignment)
				{
					case Alignment.Near:
						{
							// Near and Far move the tick start by half its length,
							// integer-divided; Center has no case and keeps the offset at the axis
							// thickness.
							iXoffset2 += -majorTickLength / 2;
							break;
						}
					case Alignment.Far:
						{
							iXoffset2 += majorTickLength / 2;
							break;
						}
				}
			}
			//Minor ticks.
			double iXoffset3 = m_iAxisThickness;
			int iMinorTickLength = 0;
			if (m_minorTickStyle != null)
			{
				iMinorTickLength = m_minorTickStyle.m_iLineLength;
				switch (m_minorTickStyle.m_enumAlignment)
				{
					case Alignment.Near:
						{
                            iXoffset3 += -iMinorTickLength / 2;
							break;
						}
					case Alignment.Far:
						{
                            iXoffset3 += iMinorTickLength / 2;
							break;
						}
				}
			}
			if ((m_majorTickStyle != null && m_majorTickStyle.m_bVisible) || m_bAmplitudeLabelsVisible)
			{
				int iMinorTickCount = 0;
                // Pixel gap between neighbouring minor ticks inside one major division.
                float stepXscratch = (float)majorDivCount / m_iMinorDivCount;
                string formatString = global::A.DK.B(1651);
				// formatString only matters for auto-formatted labels, where it is derived from
				// the value step.
				if (m_bAmplitudeLabelsVisible && m_bAutoFormatLabels)
				{
					formatString = AutoFormatLabelsForAngleAxis(minorDivCount);
				}
				//
				for (double amp = m_dMinAmplitude; (amp <= dMaxAmplitudeInner) && (ticksArrayPos * 2 < iArraySize);
					 amp += minorDivCount)
				{
					// Each pass places a major position ticksArrayPos division lengths out from
					// the inner circle; the loop ends at the maximum or when the major array is
					// full. The tick runs perpendicular to the unrotated axis over tick length
					// plus axis thickness, and the label sits 4 pixels plus the tick gap beyond
					// it.
					startXscratch = (float)(m_drawCenter.X + innerCircleRadius + ticksArrayPos * majorDivCount) - 0.5f;
					startYscratch = (float)(m_drawCenter.Y - iXoffset2);
					PointFloat textPoint = new PointFloat(startXscratch, startYscratch - majorTickLength - m_iAxisThickness - 4 - m_iLabelTickGap);
					CalculateAxisInterlacing(m_drawCenter, ref textPoint, rAngleAxis);
					//Major ticks.
					if (m_majorTickStyle != null && m_majorTickStyle.m_bVisible)
					{
						lineEndpointsMajorTickScratch[ticksArrayPos * 2] = new PointFloat
							(startXscratch, startYscratch);
						lineEndpointsMajorTickScratch[ticksArrayPos * 2 + 1] = new PointFloat
							(startXscratch, startYscratch - majorTickLength - m_iAxisThickness);
						CalculateAxisInterlacing(m_drawCenter, ref lineEndpointsMajorTickScratch[ticksArrayPos * 2], rAngleAxis);
						CalculateAxisInterlacing(m_drawCenter, ref lineEndpointsMajorTickScratch[ticksArrayPos * 2 + 1], rAngleAxis);
					}
					//Minor ticks.
					if (m_minorTickStyle != null && m_minorTickStyle.m_bVisible)
					{
						// No minor ticks follow the last major position, which keeps
						// iMinorTickCount within the array sized for m_iMajorDivCount intervals.
						if ((ticksArrayPos + 1) * 2 < iArraySize)
						{
							textTX = startXscratch + stepXscratch;
							textTY = (float)(m_drawCenter.Y - iXoffset3);
							for (int iMinorTicks = 0; iMinorTicks < m_iMinorDivCount - 1; iMinorTicks++)
							{
								lineEndpointsMinorTickScratch[iMinorTickCount * 2] = new PointFloat
									(textTX, textTY);
								lineEndpointsMinorTickScratch[iMinorTickCount * 2 + 1] = new PointFloat
									(textTX, textTY - m_minorTickStyle.m_iLineLength);
								CalculateAxisInterlacing(m_drawCenter, ref lineEndpointsMinorTickScratch[iMinorTickCount * 2], rAngleAxis);
								CalculateAxisInterlacing(m_drawCenter, ref lineEndpointsMinorTickScratch[iMinorTickCount * 2 + 1], rAngleAxis);
								textTX += stepXscratch;
								iMinorTickCount++;
							}
						}
					}
					//Axis value string.
					if (m_bAmplitudeLabelsVisible)
					{
						string valueString = "";
						// Without auto formatting, the ValueToString handler supplies the text.
						if (!m_bAutoFormatLabels)
						{
							AxisAmplitudeEventArguments valueEventArgs = new AxisAmplitudeEventArguments(amp, this);
							ValueToString(this, valueEventArgs);
							valueString = valueEventArgs.ValueAsString;
						}
						else
						{
							valueString = amp.ToString(formatString);
						}
						if (m_labelsFont.m_fontWinforms == null)
					    {
							m_labelsFont.VLD();
					    }
                        Font font = m_labelsFont.m_fontWinforms;
						m_rectTextMeasured = (RectangleF)B.TV(valueString, font);
						// Value labels are rotated to the axis angle, OU included.
						global::A.HH stringValueObject = new global::A.HH(m_majorTickStyle, null, valueString, textPoint, font, m_labelsFontColor, Alignment.Center, Alignment.Center, MathRoutines.RadiansAsDegrees(rAngleAxis), ref m_rectTextMeasured);
						KU.Add(stringValueObject);
					}
					ticksArrayPos++;
				}
			}
			//
			if (m_bReversed)
			{
				// Restores the entering angle, then advances it one axis share: three axes
				// starting at 0 leave it at 2π/3, 4π/3 and 2π.
				rAngleAxis = rAngleAxis + OU;
			}
			else
			{
				rAngleAxis = rAngleAxis - OU;
			}
			rAngleAxis = rAngleAxis + angleStep;
			LineStyle mainLineStyles = new LineStyle(null);
			mainLineStyles.m_color = m_axisColor;
			mainLineStyles.m_fWidth = m_iAxisThickness;
			// The main line uses the two rotated endpoints; both tick batches below are drawn
			// solid whatever their style's pattern.
			HU = B.m_rd.ZG(lineEndpoints, true, mainLineStyles, true, false);
			if (m_majorTickStyle != null && m_majorTickStyle.m_bVisible)
			{
				LineStyle majorTickStyles = new LineStyle(null);
				majorTickStyles.m_color = m_majorTickStyle.m_color;
				majorTickStyles.m_fWidth = m_iTickMarkWidth;
				majorTickStyles.m_enumPattern = LinePattern.Solid;
				GU = B.m_rd.ZG(lineEndpointsMajorTickScratch, true, majorTickStyles, true, false);
			}
			if (m_minorTickStyle != null && m_minorTickStyle.m_bVisible)
			{
				LineStyle minorTickStyles = new LineStyle(null);
				minorTickStyles.m_color = m_minorTickStyle.m_color;
				minorTickStyles.m_fWidth = m_iTickMarkWidth;
				minorTickStyles.m_enumPattern = LinePattern.Solid;
				DU = B.m_rd.ZG(lineEndpointsMinorTickScratch, true, minorTickStyles, true, false);
			}
			// YT is cleared only on a full run.
			YT = false;
		}

		/// <summary>
		/// Builds a numeric format string from a value step. It scans powers of ten for the first
		/// one above the step and picks 0.1, 0.2, 0.5 or 1 times it as the range; steps below 1 add
		/// one to iRange.
		/// </summary>
		private string AutoFormatLabelsForAngleAxis(double dMinmaxDifference)
		{
			double dLogVal = Math.Log10(dMinmaxDifference);
			double dRange = dLogVal / 10.0;
			int iRange = ((int)dLogVal);
			double dt = Math.Pow(10.0, iRange - 1);
			bool bNegative = iRange < 0;
			if (bNegative)
			{
				iRange = -iRange;
			}
			int i = 0;
			while (true)
			{
				dt = Math.Pow(10.0, i) * dt;
				if (double.IsInfinity(dt))
				{
					break;
				}
				if (dMinmaxDifference < dt)
				{
					if (dMinmaxDifference < dt * 0.1)
					{
						dRange = dt * 0.1;
					}
					else if (dMinmaxDifference < dt * 0.2)
					{
						dRange = dt * 0.2;
					}
					else if (dMinmaxDifference < dt * 0.5)
					{
						dRange = dt * 0.5;
					}
					else if (dMinmaxDifference < dt * 1.0)
					{
						dRange = dt * 1.0;
					}
					break;
				}
				i++;
			}
			if (dMinmaxDifference < 1.0)
			{
				iRange++;
			}
			// When iRange or either amplitude limit's magnitude reaches 10^6 another format is
			// chosen; if the first two or last two labels would print alike, it is lengthened up
			// to 12 times until they differ.
			double logMin = Math.Log10(Math.Abs(m_dMinAmplitude));
			double logMax = Math.Log10(Math.Abs(m_dMaxAmplitude));
            string rtresult = global::A.DK.B(1651);
			if (iRange >= 6 || logMin >= 6.0 || logMax >= 6.0)
			{
				rtresult = global::A.DK.B(1724);
                var dStart = m_dMinAmplitude + dRange - (m_dMinAmplitude + dRange) % dRange;
                var iMarkIncCount = (int)((m_dMaxAmplitude - m_dMinAmplitude) / dRange);
                var dEnd = dStart + (iMarkIncCount * dRange);
				string s11 = dStart.ToString(rtresult);
				string s1 = (dStart + dRange).ToString(rtresult);
				string s22 = dEnd.ToString(rtresult);
				string s2 = (dEnd - dRange).ToString(rtresult);
				if (s11 == s1 || s22 == s2)
				{
					rtresult = global::A.DK.B(1737);
					//
					for (int j = 0; j < 12; j++)
					{
						s11 = dStart.ToString(rtresult + global::A.DK.B(1746));
						s1 = (dStart + dRange).ToString(rtresult + global::A.DK.B(1746));
						s22 = dEnd.ToString(rtresult + global::A.DK.B(1746));
						s2 = (dEnd - dRange).ToString(rtresult + global::A.DK.B(1746));
						//
						if (s11 != s1 && s22 != s2)
						{
							if (logMin < 0)
							{
								rtresult = rtresult + global::A.DK.B(1651);
							}
							rtresult = rtresult + global::A.DK.B(1746);
							return rtresult;
						}
						rtresult = rtresult + global::A.DK.B(1651);
					}
					rtresult = rtresult + global::A.DK.B(1746);
				}
			}
			else if (bNegative || dMinmaxDifference < 0.5)
			{
				// Small steps append one piece per unit of iRange: a step of 0.02 has iRange -1,
				// made 1, plus 1 for being below one, so two pieces.
				rtresult = rtresult + global::A.DK.B(1753);
				for (int k = 0; k < iRange; k++)
				{
					rtresult = rtresult + global::A.DK.B(1651);
				}
			}
			return rtresult;
		}

		/// <summary>
		/// Rotates point about center by dAngle radians, counterclockwise as seen on screen, by
		/// switching to Y-up coordinates for the math and back. Example: center (0,0), point
		/// (10,0), π/2 gives (0,-10), directly above the center.
		/// </summary>
		internal static void CalculateAxisInterlacing(PointFloat center, ref PointFloat point, double dAngle)
		{
			float dx = point.X - center.X;
			float dy = center.Y - point.Y;
			float rotatedX = (float)(dx * Math.Cos(dAngle) - dy * Math.Sin(dAngle));
			float rotatedY = (float)(dx * Math.Sin(dAngle) + dy * Math.Cos(dAngle));
			point.X = center.X + rotatedX;
			point.Y = center.Y - rotatedY;
		}

		/// <summary>
		/// Euclidean distance; (0,0) to (3,4) gives 5.
		/// </summary>
		internal static double DistanceBetweenPoints(PointFloat point1, PointFloat point2)
		{
			double dx = point1.X - point2.X;
			double dy = point1.Y - point2.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
