// Written from its callers (the main control's Y axis layout and drawing in 011 and 025, the views, the label
// locator): conversions, tick values, label sizes and pending updates of the Y axis under the names that code uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisY
    {
        #region Value and coordinate

        internal float WorldValueToCoord(double value)
        {
            return ValueToCoord(value);
        }

        internal float TranslateValueToCoordinateCachedforYaxis(double value)
        {
            return ValueToCoord(value);
        }

        internal float InverseTransformValueFromIndependentAxisSegments(double value)
        {
            return ValueToCoord(value);
        }

        /// <summary>Pixel of a value in the plot area between the pixels top and bottom.</summary>
        internal float CalcMinScreenToScaleMinY(double value, float top, float bottom)
        {
            return ValueToCoordInSegment(value, top, bottom - top);
        }

        internal float ValueToCoordinate(double value, float segmentTop, float segmentHeight)
        {
            return ValueToCoordInSegment(value, segmentTop, segmentHeight);
        }

        internal float GetPx(double value, float segmentTop, float segmentHeight)
        {
            return ValueToCoordInSegment(value, segmentTop, segmentHeight);
        }

        internal float GetCoordByValue(double value, float segmentTop, float segmentHeight)
        {
            return ValueToCoordInSegment(value, segmentTop, segmentHeight);
        }

        /// <summary>The value at a Y pixel.</summary>
        internal bool GetValue(float coordY, out double value)
        {
            return CoordToValue(coordY, out value);
        }

        internal float GetCoordinateFromValue(double value, float segmentTop, float segmentHeight)
        {
            return ValueToCoordInSegment(value, segmentTop, segmentHeight);
        }

        /// <summary>Pixels of the values with the axis' range over the screen span screenMin..screenMax.</summary>
        internal float[] MapScreenCoordinateFloat(double[] values, float screenMin, float screenMax, bool unused)
        {
            return ValuesToCoordsInSegment(values, screenMin, screenMax - screenMin);
        }

        internal float[] MPC(double[] values, float segmentTop, float segmentHeight, bool unused)
        {
            return ValuesToCoordsInSegment(values, segmentTop, segmentHeight);
        }

        internal float[] tgprm(double[] values, float segmentTop, float segmentHeight, bool unused)
        {
            return ValuesToCoordsInSegment(values, segmentTop, segmentHeight);
        }

        internal bool GetValueAtPoint(float coordY, out double value)
        {
            return CoordToValue(coordY, out value);
        }

        internal bool PixelToAxisCoordinatesSpecial(float coordY, out double value)
        {
            return CoordToValue(coordY, out value);
        }

        /// <summary>The Y range fit to the series (FitInternal).</summary>
        internal void AutoFit_Y_Accurate(bool pixelMargin, double marginPercents, int marginPixels, out bool scaleChanged, bool thorough,
            bool ignoreLogZeros, bool applyLimits, double limitMinimum, double limitMaximum)
        {
            FitInternal(pixelMargin, marginPercents, marginPixels, out scaleChanged, thorough, ignoreLogZeros, applyLimits, limitMinimum, limitMaximum);
        }

        #endregion

        #region Ticks and labels

        /// <summary>Automatic tick values over the given pixel height, and their number format.</summary>
        internal double[] AUB(float height, out string format)
        {
            return GetAutoTickValues(height, out format);
        }

        /// <summary>Tick values over the given pixel height, with the number, time and returned formats.</summary>
        internal double[] GetMajorTickValues(float height, ref string numberFormat, ref string timeFormat, ref string returnFormat, object measurer)
        {
            return GetTickValuesAndFormats(height, ref numberFormat, ref timeFormat, ref returnFormat);
        }

        internal double[] tgprv(float height, ref string numberFormat, ref string timeFormat, ref string returnFormat, object measurer)
        {
            return GetTickValuesAndFormats(height, ref numberFormat, ref timeFormat, ref returnFormat);
        }

        internal double[] calculateAxisTickMarksBounds(float height, ref string numberFormat, ref string timeFormat, ref string returnFormat, object measurer)
        {
            return GetTickValuesAndFormats(height, ref numberFormat, ref timeFormat, ref returnFormat);
        }

        /// <summary>The custom ticks inside the range (see GetCustomTicksInRange).</summary>
        internal double[] GetTickValues(ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return GetCustomTicksInRange(m_dMinimum, m_dMaximum, ref majorFlags, ref lengths, ref colors, ref maxLength);
        }

        internal double[] GetCustomTickValues(ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return GetCustomTicksInRange(m_dMinimum, m_dMaximum, ref majorFlags, ref lengths, ref colors, ref maxLength);
        }

        internal double[] tgprz(ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return GetCustomTicksInRange(m_dMinimum, m_dMaximum, ref majorFlags, ref lengths, ref colors, ref maxLength);
        }

        internal int[] tgpsa(Array points, int[] customColors, bool[] majorFlags, ViewXY view, float top, float height, GridOptions grid)
        {
            return CreateTickArrayForRendering(points, customColors, majorFlags, view, top, height, grid);
        }

        /// <summary>The custom ticks under the drawing's name.</summary>
        internal List<CustomAxisTick> cjlwy
        {
            get { return ZC; }
        }

        /// <summary>Longest custom tick (pixels).</summary>
        internal int qtdvf()
        {
            int length = 0;
            foreach (CustomAxisTick tick in ZC)
                length = Math.Max(length, tick.m_iLength);
            return length;
        }

        /// <summary>The custom ticks are taken again from the axis' list.</summary>
        internal void reformatCustomTicks()
        {
            ITB();
            m_bCustomTicksDirty = false;
        }

        internal string GetCustomLabel(double value)
        {
            return qtdvb(value);
        }

        internal string getCustomLabelText(double value)
        {
            return qtdvb(value);
        }

        /// <summary>Length of the major ticks outside the axis line (pixels; 0 when they are hidden).</summary>
        internal int getAbsoluteExternalTickLength()
        {
            if (m_majorTickStyle == null || !m_majorTickStyle.m_bVisible)
                return 0;
            return m_majorTickStyle.m_iLineLength;
        }

        /// <summary>Highest label (pixels), measured with the render device or the alternate measurer.</summary>
        internal int FAD(bool useRenderDevice)
        {
            return GetMaximumLabelHeight(useRenderDevice);
        }

        /// <summary>
        /// Widest label (pixels) as last measured; a width the frame reset to -1 (the vector export does after its layout,
        /// before it draws the axes) is measured again over the segment's labels with the chart's text measurer, as 012's layout measures
        /// its CD (CalculateAxisWidth, CalculateMaximumLabelSize).
        /// </summary>
        internal int tgprh(bool measure)
        {
            if (RF < 0)
            {
                float top, height;
                GetGraphSegmentTopAndHeight(out top, out height);
                CD = 0f;
                if (m_bLabelsVisible)
                    CalculateMaximumLabelSize(height, new LightningChart.YC(B.TextMeasurer.GetTextBounds));
                RF = (int)Math.Ceiling(CD);
            }
            return RF;
        }

        internal float calculateTickElementHeightRelativeLinePosition(bool measure)
        {
            return tgprh(measure);
        }

        internal float CalculateMaxLabelWidth(bool measure)
        {
            return tgprh(measure);
        }

        #endregion

        #region Layout

        /// <summary>Widest label of the last layout, and the size the levelling gave the axis.</summary>
        internal float MaxLabelWidth;
        internal float m_fLevelledSize;

        /// <summary>Tick lists of the last drawing (null: made again).</summary>
        internal double[] m_ticks;
        internal double[] m_listYTick;

        /// <summary>The view's explicit side of the axis (with YAxisAutoPlacement.Explicit).</summary>
        internal YAxisExplicitAutoPlacementSide m_eExplicitAutoPlacementSide = YAxisExplicitAutoPlacementSide.Left;

        /// <summary>
        /// Width of the axis: axis line, major ticks, label gap, the widest label and the title (its text turned by its
        /// angle, measured with the graphics): with the layout's title autoplacement the drawing sets it beyond the labels,
        /// else at its distance from the axis. leftPortion gets the share of the
        /// width left of the axis line (1 for a left-aligned axis, 0.5 for a centred one, 0 for a right one), which
        /// UpdateViewXYAxisLayout multiplies by the width.
        /// </summary>
        internal float MeasureWidth(AxisLayout layout, Graphics graphics, out double leftPortion)
        {
            float width = (float)m_dAxisThickness + getAbsoluteExternalTickLength();
            if (m_bLabelsVisible)
                width += m_iLabelTickGap + MaxLabelWidth;
            if (m_title != null && m_title.m_bVisible && m_title.m_font != null && graphics != null)
            {
                if (m_title.m_font.m_fontWinforms == null)
                    m_title.m_font.CalculateWinformsFont();
                float titleWidth = AxisX.GetTextWidth(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, graphics);
                if (layout != null && layout.m_bYAxisTitleAutoplacement)
                    width += titleWidth;
                else
                    width = Math.Max(width, m_title.m_iDistanceFromAxis + titleWidth);
            }
            if (m_enumAlignment == AlignmentHorizontal.Left)
                leftPortion = 1d;
            else if (m_enumAlignment == AlignmentHorizontal.Center)
                leftPortion = 0.5d;
            else
                leftPortion = 0d;
            return width;
        }

        /// <summary>The axis' share of the layout (the size the levelling gave it); weight gets the same.</summary>
        internal float MaxClamper(AxisLayout layout, object yAxesLayout, out double weight)
        {
            weight = m_fLevelledSize;
            return m_fLevelledSize;
        }

        /// <summary>The layout is made again on the next drawing.</summary>
        internal void ResetLayout()
        {
            // Marking both invalid is the whole step: the next layout pass measures the axis again.
            m_bAutoScaleLayoutValid = false;
            m_bValidSize = false;
        }

        /// <summary>The axis keeps its position and size as set (nothing to compute in a manual layout).</summary>
        internal void ApplyManualLayout()
        {
            m_bAutoScaleLayoutValid = true;
        }

        /// <summary>Updates asked for since the last drawing: the tick cache is made again.</summary>
        internal void ApplyPendingUpdate()
        {
            InvalidateTickCache();
            m_bCustomTicksDirty = false;
        }

        internal void tgpsd()
        {
            ApplyPendingUpdate();
        }

        internal void ZQC()
        {
            ApplyPendingUpdate();
        }

        /// <summary>Releases the draw data of the last drawing.</summary>
        internal void FreeDrawData()
        {
            // Dropping the references is the whole step: the next frame makes the draw data again.
            cjkna = null;
            cjmba = null;
            cjkmz = null;
            cjlxt = null;
            m_majorTicksDrawData = null;
        }

        /// <summary>The margins are adjusted to the axes: the Y axis' draw data is made again at its new place.</summary>
        internal override void SetSeriesRegionOfInterest()
        {
            FreeDrawData();
        }

        /// <summary>The axis' scale nibs are drawn: the mouse may scale the axis in the view (MCC).</summary>
        internal bool m_isUsedOnSecondaryViewport(ViewXY view)
        {
            return MCC(view);
        }

        /// <summary>Before the axis is drawn: its place was set by the frame's layout.</summary>
        internal void updatePrimaryPlacement(ViewXY view)
        {
            // The layout placed the axis already: UpdateViewXYAxisLayout wrote its X position, UpdateAxisPositions its segment.
        }

        #endregion
    }
}
