using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: the members that 010's views, series and chart use on the X axis taken from 004.
    /// Most are the newer build's names of 004's members (the value and coordinate conversions, the zoom range,
    /// the custom ticks); the others hold the layout and drawing state the chart gives the axis.
    /// </summary>
    public partial class AxisX
    {
        /// <summary>The chart the axis draws on.</summary>
        internal LightningChartUltimate m_axisOwner
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate m_ownerChart
        {
            get { return m_chart; }
        }

        /// <summary>The view the axis belongs to.</summary>
        internal ViewXY View
        {
            get { return m_owner as ViewXY; }
        }

        /// <summary>Graph area of the axis, including the sweeping scroll region.</summary>
        [NonSerialized]
        internal Rectangle MYB;
        /// <summary>Scroll region of the sweeping axis.</summary>
        [NonSerialized]
        internal Rectangle NYB;
        [NonSerialized]
        internal RectangleF m_rectGraphRelative;
        [NonSerialized]
        internal RectangleF m_rectScrollClipSweep;
        [NonSerialized]
        internal Rectangle m_rectMainInclZoomingNibRegion0;
        [NonSerialized]
        internal RectangleF m_rectScaleNib;
        [NonSerialized]
        internal RectangleF m_rectScrollNib;
        /// <summary>The rectangles the frame draws the main part (MYB) and the sweeping part (NYB) of the axis' series
        /// in, under the names the line series' points and the high-low series clip to.</summary>
        internal ref Rectangle HorizontalPlotRectangle => ref MYB;
        internal ref Rectangle VerticalPlotRectangle => ref NYB;
        internal ref Rectangle m_rectBoundsFromAxesEnlargedProc => ref MYB;
        internal ref Rectangle m_rectClipRectBasic => ref NYB;

        /// <summary>Scale segments of the axis (scale breaks) and a copy taken when a nib drag starts.</summary>
        [NonSerialized]
        internal A.DE RYB = new A.DE();
        [NonSerialized]
        internal A.DE TYB;
        /// <summary>Transform of the current segment.</summary>
        [NonSerialized]
        internal A.EE UYB;
        [NonSerialized]
        internal A.FE VYB;
        /// <summary>Segment and tick set in use.</summary>
        [NonSerialized]
        internal int OYB;
        [NonSerialized]
        internal int PYB;
        [NonSerialized]
        internal int CZB = -1;
        [NonSerialized]
        internal int m_iGridSegmentIndex;
        [NonSerialized]
        internal int ViewPortIndex = -1;
        [NonSerialized]
        internal int m_nCurrentScaleBreakIndex = -1;
        /// <summary>Scale breaks in value order.</summary>
        [NonSerialized]
        internal List<ScaleBreak> DZB;
        /// <summary>Label sizes measured for the layout.</summary>
        [NonSerialized]
        internal List<float> BZB = new List<float>();
        /// <summary>Bar layouts of the lower and higher side.</summary>
        [NonSerialized]
        internal A.OD KYB;
        [NonSerialized]
        internal A.OD LYB;

        /// <summary>Draw data of the grid and ticks.</summary>
        [NonSerialized]
        internal DrawData GYB;
        [NonSerialized]
        internal DrawData HYB;
        [NonSerialized]
        internal DrawData IYB;
        [NonSerialized]
        internal DrawData JYB;
        [NonSerialized]
        internal List<object> CYB = new List<object>();
        [NonSerialized]
        internal List<object> DYB = new List<object>();
        [NonSerialized]
        internal List<object> EYB = new List<object>();
        [NonSerialized]
        internal List<object> FYB = new List<object>();

        /// <summary>Title and units sizes for the layout.</summary>
        [NonSerialized]
        internal double YYB;
        [NonSerialized]
        internal float ZYB;

        /// <summary>The scroll position moved the scrolling window (ScrollPosition writes it as m_bReduceScrollRange), so
        /// the series' cached lines and points are shifted by the range change.</summary>
        internal bool XRangeChanged
        {
            get { return m_bReduceScrollRange; }
        }
        /// <summary>The scroll position moved since the last frame: a second name of m_bReduceScrollRange, which the
        /// frame clears once it has drawn.</summary>
        internal bool QYB
        {
            get { return m_bReduceScrollRange; }
            set { m_bReduceScrollRange = value; }
        }

        [NonSerialized]
        internal List<string> m_bandCategoryValues;

        [NonSerialized]
        internal int m_iLabelTickGap = 5;
        [NonSerialized]
        internal float m_fMaxLabelLength;
        [NonSerialized]
        internal double m_fEstimatedLabelSize = 50;

        /// <summary>
        /// The sub axis being drawn: the stretch between scale breaks the frame draws now (VYB, its rectangle and
        /// range), with the axis' stretches of the main part and their scale (RYB.A, RYB.F) and its index among them
        /// (OYB). The layout is null while the axis is not split (one stretch: the series then draw over the range the
        /// frame gives them). The freeform series read them as RangeLayout, RangeSolver and RangeSegments.
        /// </summary>
        internal A.FE m_currentSubAxis
        {
            get { return VYB; }
        }

        internal A.DE m_subAxesLayout
        {
            get { return RYB != null && 1 < RYB.A.Count ? RYB : null; }
        }

        internal int m_iSubViewCounter
        {
            get { return OYB; }
        }

        internal A.FE RangeLayout
        {
            get { return m_currentSubAxis; }
        }

        internal A.DE RangeSolver
        {
            get { return m_subAxesLayout; }
        }

        internal List<A.FE> RangeSegments
        {
            get { return m_subAxesLayout == null ? null : m_subAxesLayout.SubAxes; }
        }

        /// <summary>Whether a sub axis gives the range of the drawing pass.</summary>
        internal bool HasRangeOverride(int drawingPath)
        {
            return m_currentSubAxis != null && m_subAxesLayout != null;
        }

        internal bool IsValueToBreak(int drawPass)
        {
            return HasRangeOverride(drawPass);
        }

        internal List<ScaleBreak> m_scaleBreaks
        {
            get
            {
                if (DZB == null)
                    DZB = new List<ScaleBreak>();
                return DZB;
            }
        }

        internal bool IsScaleBreaksEnabledForXAxis(int segmentIndex)
        {
            return HasScaleBreaks();
        }

        internal List<ScaleBreak> ListScaleBreaksPrimary
        {
            get { return m_scaleBreaks; }
        }

        internal bool HasScaleBreaks()
        {
            return DZB != null && DZB.Count > 0;
        }

        /// <summary>The scale break whose range holds the value, or null.</summary>
        /// <summary>The coordinate of a value (the chart's locked title places take it).</summary>
        internal float ToScreen(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        /// <summary>The scale breaks under the name the chart's series clipping reads their gaps by.</summary>
        internal List<ScaleBreak> m_aScaleBreakRanges
        {
            get { return m_scaleBreaks; }
        }

        /// <summary>The enabled scale breaks (DZB) within min..max, sorted by their start; minBreakValue and
        /// maxBreakValue are the start of the first and the end of the last (NaN without breaks).</summary>
        internal List<ScaleBreak> BME(double min, double max, out double minBreakValue, out double maxBreakValue, bool sort)
        {
            List<ScaleBreak> breaks = new List<ScaleBreak>();
            if (DZB != null)
                foreach (ScaleBreak scaleBreak in DZB)
                    if (scaleBreak != null && scaleBreak.m_bEnabled && scaleBreak.m_dEnd > min && scaleBreak.m_dBegin < max)
                        breaks.Add(scaleBreak);
            if (sort)
                breaks.Sort((a, b) => a.m_dBegin.CompareTo(b.m_dBegin));
            minBreakValue = breaks.Count > 0 ? breaks[0].m_dBegin : double.NaN;
            maxBreakValue = breaks.Count > 0 ? breaks[breaks.Count - 1].m_dEnd : double.NaN;
            return breaks;
        }

        /// <summary>The first and the last enabled scale break in the axis' range and the coordinates of their starts
        /// (left as given when there is none).</summary>
        internal void CME(ref ScaleBreak firstBreak, ref ScaleBreak lastBreak, ref float firstBreakPos, ref float lastBreakPos)
        {
            double first, last;
            List<ScaleBreak> breaks = BME(m_dMinimum, m_dMaximum, out first, out last, true);
            if (breaks.Count == 0)
                return;
            firstBreak = breaks[0];
            lastBreak = breaks[breaks.Count - 1];
            firstBreakPos = ValueToCoord(firstBreak.m_dBegin, false);
            lastBreakPos = ValueToCoord(lastBreak.m_dBegin, false);
        }

        /// <summary>The visible custom ticks within minimum..maximum: their values, whether each has a grid line
        /// (tickIsBold), their lengths and colours, and the longest length.</summary>
        internal double[] ULE(double minimum, double maximum, out bool[] tickIsBold, out double[] lengths, out int[] colors,
            bool drawGrid, bool drawAxis, out double maxLength)
        {
            List<CustomAxisTick> ticks = new List<CustomAxisTick>();
            if (m_listCustomAxisTicks != null)
                foreach (CustomAxisTick tick in m_listCustomAxisTicks)
                    if (tick != null && tick.m_bVisible && minimum <= tick.m_dValue && tick.m_dValue <= maximum)
                        ticks.Add(tick);
            double[] values = new double[ticks.Count];
            tickIsBold = new bool[ticks.Count];
            lengths = new double[ticks.Count];
            colors = new int[ticks.Count];
            maxLength = 0;
            for (int i = 0; i < ticks.Count; i++)
            {
                values[i] = ticks[i].m_dValue;
                tickIsBold[i] = ticks[i].m_style != CustomTickStyle.Tick;
                lengths[i] = ticks[i].m_iLength;
                colors[i] = ticks[i].m_color.ToArgb();
                maxLength = Math.Max(maxLength, lengths[i]);
            }
            return values;
        }

        internal ScaleBreak EME(double value)
        {
            return FindScaleBreakAtValue(value);
        }

        internal ScaleBreak FindScaleBreakAtValue(double value)
        {
            if (DZB != null)
                foreach (ScaleBreak scaleBreak in DZB)
                    if (scaleBreak != null && scaleBreak.m_dBegin <= value && value <= scaleBreak.m_dEnd)
                        return scaleBreak;
            return null;
        }

        internal double SolveValueAtCoord(int xCoord)
        {
            return HME(xCoord);
        }

        internal double GetLogValue(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal int ValueToCoordInt(double xValue, bool useDIP)
        {
            return (int)Math.Round(ValueToCoord(xValue, useDIP));
        }

        internal double GetValueToX(double minimum, double logMinimum, double logMaximum, double value, double pixelsPerValue, double plotWidth, double start, double end)
        {
            return LLE(minimum, logMinimum, logMaximum, value, pixelsPerValue, plotWidth, (float)start, (float)end);
        }

        /// <summary>Logarithm of the minimum and of the maximum.</summary>
        internal double m_dZeroMinLog
        {
            get { return RVB; }
            set { RVB = value; }
        }

        internal double m_dZeroMaxLog
        {
            get { return QVB; }
            set { QVB = value; }
        }

        /// <summary>Range of a zoom in progress.</summary>
        internal ref double m_dZoomingNewMin
        {
            get { return ref BWB; }
        }

        internal ref double m_dZoomingNewMax
        {
            get { return ref CWB; }
        }

        internal double m_dZoomingStartMin
        {
            get { return m_zoomingStartMin; }
            set { m_zoomingStartMin = value; }
        }

        internal double m_dZoomingStartMax
        {
            get { return m_zoomingStartMax; }
            set { m_zoomingStartMax = value; }
        }

        /// <summary>Custom ticks in value order.</summary>
        internal List<CustomAxisTick> m_customticks
        {
            get { return CachedCustomTicks; }
        }

        /// <summary>Value to coordinate; useDIP gives the coordinate in device independent pixels.</summary>
        public float ValueToCoord(double xValue, bool useDIP)
        {
            float coord = ValueToCoord(xValue);
            return useDIP ? Extensions.Extensions.PxToDip(coord, true) : coord;
        }

        internal float XMD(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        internal float XMD(double xValue, double xMin, double xMax)
        {
            return ValueToCoord(xValue, xMin, xMax);
        }

        internal float ValueToPixelPosCoordR(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        /// <summary>The coordinates of the values (device or device independent pixels).</summary>
        public float[] ValuesToCoords(double[] xValues, bool useDIP)
        {
            float[] coords = new float[xValues != null ? xValues.Length : 0];
            for (int i = 0; i < coords.Length; i++)
                coords[i] = ValueToCoord(xValues[i], useDIP);
            return coords;
        }

        internal float ValueToCoordinate(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        internal float GetValueToCoord(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        internal float ValueToCoordRaw(double xValue, bool useDIP)
        {
            return ValueToCoord(xValue, useDIP);
        }

        /// <summary>Coordinate to value; useDIP takes the coordinate in device independent pixels.</summary>
        public bool CoordToValue(int xCoord, out double xValue, bool rangeValidation, bool useDIP)
        {
            int coord = useDIP ? (int)Extensions.Extensions.DipToPx(xCoord, true) : xCoord;
            return CoordToValue(coord, out xValue, rangeValidation);
        }

        internal bool MLE(int xCoord, out double xValue, bool rangeValidation)
        {
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        internal bool ScreenToValue(int xCoord, out double xValue, bool rangeValidation)
        {
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        internal bool ConvertScreenCoordinateFromAxis_calculation(int xCoord, out double xValue, bool rangeValidation)
        {
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        internal bool CoordinateToValue(int xCoord, out double xValue, bool rangeValidation)
        {
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        /// <summary>Value at a coordinate, without range checks.</summary>
        internal double HME(int xCoord)
        {
            double value;
            CoordToValue(xCoord, out value, false);
            return value;
        }

        internal double PixelToValueLinear(int xCoord)
        {
            return HME(xCoord);
        }

        /// <summary>
        /// Coordinate of a value between the left and right limits: linear from the minimum with the given pixels
        /// per value, logarithmic over the plot width between the given logarithms of the range ends.
        /// </summary>
        internal double LLE(double minimum, double logMinimum, double logMaximum, double value, double pixelsPerValue, double plotWidth, float leftLimit, float rightLimit)
        {
            double offset;
            if (m_scaleType == ScaleType.Logarithmic)
                offset = logMaximum == logMinimum ? 0 : (SIE(value) - logMinimum) * plotWidth / (logMaximum - logMinimum);
            else
                offset = (value - minimum) * pixelsPerValue;
            return m_bReversed ? rightLimit - offset : leftLimit + offset;
        }

        /// <summary>Whether the axis is split into scale segments.</summary>
        internal bool JLE(int segmentIndex)
        {
            return HasScaleBreakSegments(segmentIndex);
        }

        internal bool HasScaleBreakSegments(int segmentIndex)
        {
            return DZB != null && DZB.Count > 0;
        }

        internal bool TreatStartAndEndAsInfinityForAxisViewport(int drawDataType)
        {
            return ViewPortIndex < 0;
        }

        /// <summary>Whether the value is inside the range of the axis (or clipping is off).</summary>
        internal static bool KME(AxisX axis, int segmentIndex, double value, bool clipInsideRange)
        {
            if (axis == null)
                return false;
            if (!clipInsideRange)
                return true;
            return axis.m_dMinimum <= value && value <= axis.m_dMaximum;
        }

        /// <summary>Label text of a custom tick at the value, or null.</summary>
        internal string GetCustomLabelText(double xValue)
        {
            if (!m_bCustomTicksEnabled || CachedCustomTicks == null)
                return null;
            foreach (CustomAxisTick tick in CachedCustomTicks)
            {
                if (tick != null && tick.m_dValue == xValue)
                    return tick.m_strText;
            }
            return null;
        }

        internal double[] CalcTickValues(double interval, double min, double max, out string format)
        {
            return TIE(interval, min, max, out format);
        }

        internal double[] CalcLog()
        {
            return createLogAxisDiv();
        }

        internal double[] CalcStraight(int axisLength, double rangeOverride)
        {
            double min = m_dMinimum;
            double max = rangeOverride > 0 ? m_dMinimum + rangeOverride : m_dMaximum;
            string format;
            return CalcAxisDiv(axisLength, out format, min, max);
        }

        internal double[] XHE(int axisLength, int rangeMode, out string format, double min, double max)
        {
            return CalcAxisDiv(axisLength, out format, min, max);
        }

        internal void FormatTimeUnit(double step, ref string format, ref double unit)
        {
            UIE(step, ref format, ref unit);
        }

        /// <summary>Recalculates the labels; changed tells whether their sizes changed.</summary>
        internal void ReCalcTickParameters(ref bool changedLabels)
        {
            float previous = m_fMaxLabelLength;
            m_fMaxLabelLength = 0;
            m_listLabelLengths.Clear();
            changedLabels = previous != 0;
        }

        internal void SetZoomingTemps()
        {
            m_zoomingStartMin = m_dMinimum;
            m_zoomingStartMax = m_dMaximum;
        }

        /// <summary>Moves the range to the scroll position.</summary>
        internal void ReCalculateScroll()
        {
            ScrollPosition = m_dScrollPos;
        }

        /// <summary>Whether bars of the view are stacked.</summary>
        internal bool GetStackedMode()
        {
            ViewXY view = View;
            return view != null && view.m_barViewOptions != null && view.m_barViewOptions.m_enumStacking != BarsStacking.None;
        }

        /// <summary>Fits the range to the series of the axis.</summary>
        internal void Fit(out bool changed, bool forceStatGen)
        {
            CalcRangeFromSeries(out changed, forceStatGen);
        }

        /// <summary>Whether the axis is zoomable by the mouse.</summary>
        internal bool KLE()
        {
            return m_bZoomingEnabled && m_bVisible;
        }

        /// <summary>Measures the title text for the layout.</summary>
        internal static float QLE(string text, Font font, double angle, LightningChartUltimate.MeasureTextHandler measureText)
        {
            return GetLabelLength(text, font, angle, measureText);
        }

        internal static float RLE(string text, Font font, double angle, LightningChartUltimate.MeasureTextHandler measureText)
        {
            return GetLabelThickness(text, font, angle, measureText);
        }

        /// <summary>The new range of a pan by deltaX pixels from the press (the view's CMD applies it): the range kept
        /// at the press (MZB, NZB) moved by that distance in its own scale (CND), as the Y axes pan.</summary>
        internal void HIC(ViewXY view, int deltaX, ref int panStart, int leftLimit, int rightLimit, ref double existingMin, ref double existingMax, double existingRange)
        {
            double shift = view.CND(this, deltaX, 0, -1, NZB - MZB);
            existingMin = MZB + shift;
            existingMax = NZB + shift;
        }

        /// <summary>Multi-touch zoom: the range follows the two touch points from their previous places.</summary>
        internal void MultiTouch_Move(PointFloat previousFirst, PointFloat previousSecond, PointFloat first, PointFloat second)
        {
            double a0, a1, b0, b1;
            CoordToValue((int)previousFirst.X, out a0, false);
            CoordToValue((int)previousSecond.X, out a1, false);
            CoordToValue((int)first.X, out b0, false);
            CoordToValue((int)second.X, out b1, false);
            if (b1 == b0)
                return;
            double scale = (a1 - a0) / (b1 - b0);
            double min = a0 + (m_dMinimum - b0) * scale;
            double max = a0 + (m_dMaximum - b0) * scale;
            SetRange(min, max);
        }

        /// <summary>
        /// Lays the axis out in the view's graph strip (MYB, from the chart size and margins): RYB.A gets one stretch
        /// per part of the range between the scale breaks, with its rectangle in the strip (the breaks' gaps between)
        /// and its mapping, RYB.F the pixels per value and label formats; a sweeping axis also gets its second part
        /// (RYB.C, RYB.H), the range one sweep ahead over the same strip.
        /// </summary>
        internal void WLE(int width, int height, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            MYB = new Rectangle(marginLeft, marginTop, Math.Max(0, width - marginLeft - marginRight), Math.Max(0, height - marginTop - marginBottom));
            if (RYB == null)
                RYB = new A.DE();
            LayOutStretches(RYB.A, RYB.F, m_dMinimum, m_dMaximum, 0);
            RYB.C.Clear();
            if (m_enumScrollMode == XAxisScrollMode.Sweeping)
                LayOutStretches(RYB.C, RYB.H, m_dMaximum, 2 * m_dMaximum - m_dMinimum, 1);
        }

        /// <summary>The stretches of min..max between the enabled scale breaks, over the graph strip MYB.</summary>
        private void LayOutStretches(List<A.FE> stretches, A.EE scale, double min, double max, int part)
        {
            stretches.Clear();
            if (MYB.Width <= 0 || !(min < max))
                return;
            bool logarithmic = m_scaleType == ScaleType.Logarithmic;
            double start = min;
            float gaps = 0;
            if (DZB != null)
            {
                for (int i = 0; i < DZB.Count && start < max; i++)
                {
                    ScaleBreak scaleBreak = DZB[i];
                    if (scaleBreak == null || scaleBreak.KNE(min, max) || scaleBreak.m_dEnd <= start)
                        continue;
                    if (start < scaleBreak.m_dBegin)
                    {
                        stretches.Add(new A.FE { A = start, C = scaleBreak.m_dBegin, I = i });
                        if (scaleBreak.m_dEnd < max)
                            gaps += scaleBreak.m_fGap;
                    }
                    start = scaleBreak.m_dEnd;
                }
            }
            if (start < max)
                stretches.Add(new A.FE { A = start, C = max, I = -1 });
            double extent = 0;
            foreach (A.FE stretch in stretches)
            {
                stretch.F = logarithmic ? SIE(stretch.A) : stretch.A;
                stretch.H = logarithmic ? SIE(stretch.C) : stretch.C;
                extent += stretch.H - stretch.F;
            }
            scale.I = extent > 0 ? Math.Max(0, MYB.Width - 1 - gaps) / extent : 0;
            scale.C = m_strLabelsNumberFormat;
            scale.F = m_strLabelsTimeFormat;
            float x = 0;
            for (int i = 0; i < stretches.Count; i++)
            {
                A.FE stretch = stretches[i];
                float stretchWidth = (float)((stretch.H - stretch.F) * scale.I) + (i == stretches.Count - 1 ? 1 : 0);
                float left = m_bReversed ? MYB.Right - x - stretchWidth : MYB.Left + x;
                stretch.J = new RectangleRD(left, MYB.Top, stretchWidth, MYB.Height);
                string numberFormat = scale.C, timeFormat = scale.F, unitName = "";
                stretch.L = CalculateLabelsStuff(stretch.A, stretch.C, part, (int)stretchWidth, ref numberFormat, ref timeFormat, ref unitName);
                if (i == 0)
                {
                    scale.C = numberFormat;
                    scale.F = timeFormat;
                }
                x += stretchWidth + (stretch.I >= 0 ? DZB[stretch.I].m_fGap : 0);
            }
        }

        /// <summary>Grid line colors of the ticks.</summary>
        internal int[] VLE(PointFloat[] points, int[] colors, bool[] bold, ViewXY view, int height, int width, GridOptions grid)
        {
            int count = points == null ? 0 : points.Length / 2;
            int[] result = new int[count];
            int color = grid != null ? grid.m_color.ToArgb() : 0;
            for (int i = 0; i < count; i++)
                result[i] = colors != null && i < colors.Length && colors[i] != 0 ? colors[i] : color;
            return result;
        }

        /// <summary>The side the chart places the axis on when it places X axes itself.</summary>
        internal XAxisExplicitAutoPlacementSide m_eExplicitAutoPlacementSide = XAxisExplicitAutoPlacementSide.Bottom;

        /// <summary>The coordinates of values within the given X range (the chart's area and clip drawing).</summary>
        internal float[] YMD(double[] xValues, double xMin, double xMax)
        {
            return ValuesToCoords(xValues, xMin, xMax);
        }

        /// <summary>The label spacing the axis divides by: the measured one (NVB) when there is one, else the
        /// default (as the Y axis does).</summary>
        internal int GLE(bool measure)
        {
            return NVB > 0 ? NVB : m_iDefaultMaxDivCount;
        }

        /// <summary>The part of the axis at an X coordinate: 0 the main part, 1 the sweeping part, -1 outside.</summary>
        internal int HLE(int xCoord)
        {
            return GetScrollRegionIndex(xCoord);
        }

        /// <summary>The rectangles of the main part and of the sweeping part.</summary>
        internal RectangleF[] SYB
        {
            get { return new RectangleF[] { MYB, NYB }; }
        }

        /// <summary>The stretch (between scale breaks) of the given part that holds the X coordinate.</summary>
        internal bool ILE(int xCoord, int part, out A.FE range)
        {
            range = null;
            if (RYB == null)
                return false;
            List<A.FE> stretches = part == 1 ? RYB.C : RYB.A;
            foreach (A.FE stretch in stretches)
            {
                if (stretch != null && stretch.J.Left <= xCoord && xCoord <= stretch.J.Right)
                {
                    range = stretch;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The stretch at a point's X coordinate, or null when none is there (an X axis spans the graph's
        /// height, so the Y coordinate does not choose).</summary>
        internal A.FE DME(int xCoord, int yCoord)
        {
            A.FE range;
            int part = HLE(xCoord);
            if (part < 0 || !ILE(xCoord, part, out range))
                return null;
            return range;
        }

        /// <summary>The height the axis takes in whole pixels (the chart lays the X axes out with it); the labels'
        /// height it measures is kept as AWB, which the frame adds to the axis' area (HZB).</summary>
        internal int PLE(AxisLayout axisLayout, int axisIndex, double minimum, double maximum, LightningChartUltimate.CC measureText, int axisLength, bool ignored)
        {
            int height = (int)Math.Ceiling(GetLabelsHeight(axisLayout, axisIndex, measureText != null ? new LightningChartUltimate.MeasureTextHandler(measureText) : null, axisLength));
            AWB = m_bLabelsVisible ? m_fMaxLabelLength : 0;
            return height;
        }

        /// <summary>The axis' view port: the stretch the frame draws now (VYB), whose rectangle bounds the series'
        /// event markers as it bounds the axis' ticks (YWC's segment).</summary>
        internal A.FE m_viewport
        {
            get { return VYB; }
        }

        /// <summary>The scale of the axis' two parts (1: values map to pixels through the axis range).</summary>
        internal AxisXScaleInfoPair m_scaleInfo = new AxisXScaleInfoPair();

        /// <summary>The laid out scale break segments of the axis (none until the axis lays breaks out).</summary>
        internal AxisXScaleBreakLayout m_scaleBreakLayout = new AxisXScaleBreakLayout();
    }
}
