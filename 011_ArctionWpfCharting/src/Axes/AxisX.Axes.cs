// Written from its callers (the main control's X axis drawing, markers, cursors and series clipping in 011 and 025):
// the conversions, scale break queries, tick data and layout holders of the X axis under the names that code uses.
// An X axis spans the graph between the view's margins; its scale breaks are the list IL.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisX
    {
        #region Value and coordinate

        /// <summary>
        /// Pixel of a value in a plot that spans left..right (width pixels) at scale pixels per value unit, from
        /// minimum; logMin/logMax are the range ends in log units for a logarithmic axis.
        /// </summary>
        internal double GetRenderingPositionPixels(double minimum, double logMin, double logMax, double value, double scale, int width, float left, float right)
        {
            return JPC(minimum, logMin, logMax, value, scale, width, left, right);
        }

        internal double GetClusteredAxisValueIxCr(double minimum, double logMin, double logMax, double value, double scale, double width, float left, float right)
        {
            return JPC(minimum, logMin, logMax, value, scale, width, left, right);
        }

        internal float GetCoordsByValuesXYZ(double minimum, double logMin, double logMax, double value, double scale, double width, float left, float right)
        {
            return (float)JPC(minimum, logMin, logMax, value, scale, width, left, right);
        }

        /// <summary>
        /// Pixel of a value over a plot of width pixels from left (right when reversed): linear from minimum over
        /// rangeLength values, logarithmic from logMin to logMax (log units).
        /// </summary>
        internal float GetCoordByValueX(double minimum, double logMin, double logMax, double value, double rangeLength, double width, float left, float right)
        {
            double offset;
            if (m_scaleType == ScaleType.Logarithmic)
                offset = logMax == logMin ? 0 : (qtdur(value) - logMin) * width / (logMax - logMin);
            else
                offset = rangeLength == 0 ? 0 : (value - minimum) * width / rangeLength;
            return (float)(m_bReversed ? right - offset : left + offset);
        }

        /// <summary>
        /// Pixel of a value in a segment from left (right when reversed) that is width pixels wide and shows logMin..logMax
        /// in scale units (log units on a logarithmic axis); minimum and the division step are not needed for that.
        /// </summary>
        internal float ValueToCoordInRange(double minimum, double logMin, double logMax, double value, double step, double width, float left, float right)
        {
            double offset = logMax == logMin ? 0 : (ToScaleValue(value) - logMin) * width / (logMax - logMin);
            return (float)(m_bReversed ? right - offset : left + offset);
        }

        // Value to pixel over the graph width with the given range (IPC) or the axis' range (cuike, ValueToCoord).
        internal float IPC(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float ValueToCoord(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float ValueToCoord(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        internal float cuike(double value, bool useDIP)
        {
            return ValueToCoord(value);
        }

        /// <summary>The value at an X pixel.</summary>
        internal bool GetValue(float xCoord, out double value, bool rangeValidation)
        {
            return CoordToValue((int)Math.Round(xCoord), out value, rangeValidation);
        }

        /// <summary>Value to pixel with the given range (min..max) over the graph width.</summary>
        internal float GetCoord(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float GetCoord(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        internal float cuikg(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float GetPixelsFromValue(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float GetPixelsFromValue(double value, bool useDIP)
        {
            return ValueToCoord(value);
        }

        internal float[] MapScreenCoordinate(double[] values, double min, double max)
        {
            return internal_ValuesToCoords(values, min, max);
        }

        internal float ValueToScreen(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        internal float GetCustomValueAsCoordinateFloat(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        internal float[] cuiki(double[] values, double min, double max)
        {
            return internal_ValuesToCoords(values, min, max);
        }

        /// <summary>The value in the axis' scale units (log units on a logarithmic axis).</summary>
        internal double TransformValue(double value)
        {
            return ToScaleValue(value);
        }

        internal double ConvertToLogValue(double value)
        {
            return ConvertValueToLogOfBase(value);
        }

        internal bool PixelToAxisCoordinates(int xCoord, out double value, bool rangeValidation)
        {
            return CoordToValue(xCoord, out value, rangeValidation);
        }

        internal bool GetValueAtPoint(int xCoord, out double value, bool rangeValidation)
        {
            return CoordToValue(xCoord, out value, rangeValidation);
        }

        /// <summary>The sweep page (0 primary, 1 secondary) of the pixel.</summary>
        internal int GetSweepPageIndex(int xCoord)
        {
            return GetSweepingScrollingPosition(xCoord);
        }

        internal int EPC(int xCoord)
        {
            return GetSweepingScrollingPosition(xCoord);
        }

        // The range test of markers and cursors (the segment index is not used: one range per axis).
        internal static bool IsInsideRange(AxisX axis, int segmentIndex, double value, bool clipInsideRange)
        {
            return !clipInsideRange || CheckIfInsideGraph(axis, segmentIndex, value, true);
        }

        internal static bool IsValueInViewRange(AxisX axis, int segmentIndex, double value, bool clipInsideRange)
        {
            return IsInsideRange(axis, segmentIndex, value, clipInsideRange);
        }

        internal static bool IsValueWithinInterrval(AxisX axis, int segmentIndex, double value, bool clipInsideRange)
        {
            return IsInsideRange(axis, segmentIndex, value, clipInsideRange);
        }

        internal static bool LQC(AxisX axis, int segmentIndex, double value, bool clipInsideRange)
        {
            return IsInsideRange(axis, segmentIndex, value, clipInsideRange);
        }

        /// <summary>The axis' range and the range one sweep page on (the sweeping's second page).</summary>
        internal AxisRangePair Ranges
        {
            get
            {
                AxisRangePair pair = new AxisRangePair();
                double range = m_dMaximum - m_dMinimum;
                pair.First = new AxisRange { m_dMinimum = m_dMinimum, m_dMaximum = m_dMaximum, m_iIndex = 0 };
                pair.Second = new AxisRange { m_dMinimum = m_dMinimum + range, m_dMaximum = m_dMaximum + range, m_iIndex = 1 };
                return pair;
            }
        }

        internal class AxisRangePair
        {
            internal AxisRange First;
            internal AxisRange Second;
        }

        #endregion

        #region Scale breaks

        /// <summary>The scale break that holds the value, or null.</summary>
        internal ScaleBreak GetScaleBreak(double value)
        {
            if (IL != null)
            {
                foreach (ScaleBreak scaleBreak in IL)
                {
                    if (value >= scaleBreak.m_dBegin && value <= scaleBreak.m_dEnd)
                        return scaleBreak;
                }
            }
            return null;
        }

        internal ScaleBreak InScaleBreak(double value)
        {
            return GetScaleBreak(value);
        }

        internal ScaleBreak FQC(double value)
        {
            return GetScaleBreak(value);
        }

        internal ScaleBreak cuilc(double value)
        {
            return GetScaleBreak(value);
        }

        // The axis has scale breaks (the index, segment or pass, is not used: the breaks are the axis').
        internal bool IsSetToBreak(int index)
        {
            return GPC(index);
        }

        internal bool GetShouldApplyBreakTransform(int index)
        {
            return GPC(index);
        }

        internal bool FeatureScaleBreaks_IsEnabled(int index)
        {
            return GPC(index);
        }

        internal bool IsScaleBreaksPresent(int index)
        {
            return GPC(index);
        }

        internal bool useScaleBreaks(int index)
        {
            return GPC(index);
        }

        internal bool UsesSegmentedGrid(int index)
        {
            return GPC(index);
        }

        internal bool IsInDiscontinousPoints(int index)
        {
            return GPC(index);
        }

        internal bool bcmmj(ViewXY view)
        {
            return GPC(0);
        }

        /// <summary>The scale breaks under the drawing's names (m_dGap: the break's gap in pixels).</summary>
        internal List<ScaleBreak> AxisScaleBreaks
        {
            get { return IL; }
        }

        internal List<ScaleBreak> scaleBreaksSettings
        {
            get { return IL; }
        }

        internal List<ScaleBreak> m_cachedScaleSegments
        {
            get { return IL; }
        }

        /// <summary>
        /// The first and last scale break inside the range, and the pixels where the first break's gap begins and
        /// the last one's ends (nulls and zeros without breaks).
        /// </summary>
        internal void GetScaleBreakStyles(ref ScaleBreak first, ref ScaleBreak last, ref float firstCoord, ref float lastCoord)
        {
            double adjustedMin, adjustedMax;
            List<ScaleBreak> breaks = GetScaleBreaks(m_dMinimum, m_dMaximum, out adjustedMin, out adjustedMax, false);
            if (breaks.Count == 0)
                return;
            first = breaks[0];
            last = breaks[breaks.Count - 1];
            firstCoord = ValueToCoord(first.m_dBegin);
            lastCoord = ValueToCoord(last.m_dEnd);
        }

        internal void GetScaleBreaks(ref ScaleBreak first, ref ScaleBreak last, ref float firstCoord, ref float lastCoord)
        {
            GetScaleBreakStyles(ref first, ref last, ref firstCoord, ref lastCoord);
        }

        internal void DQC(ref ScaleBreak first, ref ScaleBreak last, ref float firstCoord, ref float lastCoord)
        {
            GetScaleBreakStyles(ref first, ref last, ref firstCoord, ref lastCoord);
        }

        internal void cuila(ref ScaleBreak first, ref ScaleBreak last, ref float firstCoord, ref float lastCoord)
        {
            GetScaleBreakStyles(ref first, ref last, ref firstCoord, ref lastCoord);
        }

        /// <summary>The scale breaks by index, and the parts of the range between them (m_listSegments).</summary>
        internal ScaleBreakList m_scaleBreaks
        {
            get { return new ScaleBreakList(this); }
        }

        internal class ScaleBreakList
        {
            private readonly AxisX m_axis;

            internal ScaleBreakList(AxisX axis)
            {
                m_axis = axis;
            }

            internal ScaleBreak this[int index]
            {
                get { return m_axis.IL[index]; }
            }

            /// <summary>The visible parts of the range: minimum to the first break, between breaks, last break to maximum.</summary>
            internal List<ScaleBreakSegment> m_listSegments
            {
                get
                {
                    List<ScaleBreakSegment> segments = new List<ScaleBreakSegment>();
                    double adjustedMin, adjustedMax;
                    List<ScaleBreak> breaks = m_axis.GetScaleBreaks(m_axis.m_dMinimum, m_axis.m_dMaximum, out adjustedMin, out adjustedMax, false);
                    if (breaks.Count == 0)
                        return segments;
                    breaks.Sort();
                    double from = m_axis.m_dMinimum;
                    foreach (ScaleBreak scaleBreak in breaks)
                    {
                        if (scaleBreak.m_dBegin > from)
                            segments.Add(new ScaleBreakSegment(from, scaleBreak.m_dBegin, segments.Count, default(RectangleRD)));
                        from = Math.Max(from, scaleBreak.m_dEnd);
                    }
                    if (m_axis.m_dMaximum > from)
                        segments.Add(new ScaleBreakSegment(from, m_axis.m_dMaximum, segments.Count, default(RectangleRD)));
                    return segments;
                }
            }
        }

        // Layout lists of scale break pages and steps the drawing reads (filled by no step of this version: empty).
        internal ScaleBreakInfoList scaleBreaks_ = new ScaleBreakInfoList();
        internal ScaleBreakStepList m_ScaleBreakStepList = new ScaleBreakStepList();
        internal ScrollPageList ScaleBreaksHigh = new ScrollPageList();

        internal class ScaleBreakInfoList
        {
            internal List<ScaleBreakInfo> breaks_ = new List<ScaleBreakInfo>();
        }

        internal class ScaleBreakStepList
        {
            internal List<ScaleBreakStep> Steps = new List<ScaleBreakStep>();
        }

        internal class ScrollPageList
        {
            internal List<XAxisScrollPage> m_arrayPages = new List<XAxisScrollPage>();
        }

        #endregion

        #region Ticks

        /// <summary>
        /// The axis' tick values and label formats: the primary set is the automatic ticks over the range (or the
        /// custom ticks), the secondary set the same one sweep page on.
        /// </summary>
        internal AxisTickData m_tickData
        {
            get
            {
                AxisTickData data = new AxisTickData();
                string format;
                double range = m_dMaximum - m_dMinimum;
                double[] ticks = CalcAutoStringFormat(range / Math.Max(1, m_iMajorDivCount), m_dMinimum, m_dMaximum, out format);
                AxisTransform transform = Transform;
                double scale = transform != null ? transform.Scale : 0;
                data.m_primaryFormat = new TickLabelFormat(m_bAutoFormatLabels ? format : m_strLabelsNumberFormat, m_strLabelsTimeFormat, scale);
                data.m_secondaryFormat = data.m_primaryFormat;
                data.m_primaryTickSets.Add(new AxisTickSet(ticks));
                double[] next = new double[ticks.Length];
                for (int i = 0; i < ticks.Length; i++)
                    next[i] = ticks[i] + range;
                data.m_secondaryTickSets.Add(new AxisTickSet(next));
                return data;
            }
        }

        internal class AxisTickData
        {
            internal TickLabelFormat m_primaryFormat;
            internal TickLabelFormat m_secondaryFormat;
            internal List<AxisTickSet> m_primaryTickSets = new List<AxisTickSet>();
            internal List<AxisTickSet> m_secondaryTickSets = new List<AxisTickSet>();
        }

        internal class AxisTickSet
        {
            internal double[] m_dTicks;

            internal AxisTickSet(double[] ticks)
            {
                m_dTicks = ticks;
            }
        }

        // The tick set in use on each level (one set per level here).
        internal int m_iPrimaryTickSetIndex;
        internal int m_iSecondaryTickSetIndex;

        /// <summary>Custom tick values inside min..max, with their flags, lengths and colours.</summary>
        internal double[] GetRenderingTickArray(double min, double max, ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return VPC(min, max, ref majorFlags, ref lengths, ref colors, drawGrid, drawAxis, ref maxLength);
        }

        internal double[] cuiks(double min, double max, ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return VPC(min, max, ref majorFlags, ref lengths, ref colors, drawGrid, drawAxis, ref maxLength);
        }

        internal int[] cuikt(Array points, int[] customColors, bool[] majorFlags, ViewXY view, int top, int height, GridOptions grid)
        {
            return CreateTickArrayForRendering(points, customColors, majorFlags, view, top, height, grid);
        }

        /// <summary>The custom ticks are taken again from the axis' list (after it changed).</summary>
        internal void RefreshCustomTicks()
        {
            ITB();
        }

        /// <summary>Widest label (pixels) as last measured.</summary>
        internal int GetMaxLabelWidth(bool measure)
        {
            return DPC(measure);
        }

        internal int cuijx(bool measure)
        {
            return DPC(measure);
        }

        #endregion

        #region Layout holders

        /// <summary>The view's explicit side of the axis (with XAxisAutoPlacement.Explicit).</summary>
        internal XAxisExplicitAutoPlacementSide m_eExplicitAutoPlacementSide = XAxisExplicitAutoPlacementSide.Bottom;

        /// <summary>The graph segment of the axis (the whole graph width), and the one being drawn.</summary>
        internal fxplx GraphSegment
        {
            get
            {
                RectangleAxisRelated segment = SegmentRectangle;
                if (segment == null)
                    return null;
                return new fxplx(m_dMinimum, m_dMaximum, 0, new RectangleRD(segment.Rectangle.X, segment.Rectangle.Y, segment.Rectangle.Width, segment.Rectangle.Height));
            }
        }

        internal fxplx CurrentGraphSegment;

        /// <summary>Custom range rectangles of the axis (none are made here).</summary>
        internal CustomRectangleList m_customRectangles = new CustomRectangleList();

        internal class CustomRectangleList
        {
            internal List<AxisRange> m_customRectangles = new List<AxisRange>();
        }

        /// <summary>Segment lists of the drawing's layout passes (segments by index).</summary>
        internal SegmentList m_currentRectangle = new SegmentList();
        internal AxisSegmentList m_axisXLayout = new AxisSegmentList();

        internal class SegmentList
        {
            internal List<ViewXYSegment> m_listSegments = new List<ViewXYSegment>();
        }

        internal class AxisSegmentList
        {
            internal List<fxplx> m_listSegments = new List<fxplx>();
        }

        /// <summary>The viewport area and stack segment the axis was last laid out in (null before).</summary>
        internal ViewportArea m_viewportArea;
        internal StackSegment m_stackSegment;
        internal StackSegmentList m_stackSegments = new StackSegmentList();

        internal class ViewportArea
        {
            internal RectangleRD rect;
        }

        internal class StackSegment
        {
            internal RectangleRD m_bounds;
        }

        internal class StackSegmentList
        {
            internal List<StackSegment> m_segments = new List<StackSegment>();
        }

        #endregion
    }
}
