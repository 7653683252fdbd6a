// Written from its callers (the main control's X axis layout, drawing, panning and triggering in 011 and 025): the
// measuring, render state, tick caches and the pan by pixels of the X axis under the names that code uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisX
    {
        #region Measuring

        /// <summary>Width of a text rotated by angle degrees, as measured with the graphics.</summary>
        internal static float GetTextWidth(string text, Font font, double angle, Graphics graphics)
        {
            if (string.IsNullOrEmpty(text) || font == null || graphics == null)
                return 0;
            SizeF size = graphics.MeasureString(text, font);
            double radians = angle * Math.PI / 180.0;
            return (float)(Math.Abs(size.Width * Math.Cos(radians)) + Math.Abs(size.Height * Math.Sin(radians)));
        }

        internal static float MeasureTextWidth(string text, Font font, double angle, Graphics graphics)
        {
            return GetTextWidth(text, font, angle, graphics);
        }

        /// <summary>The same with the chart's own measurer: the text's size from the font's metrics.</summary>
        internal static float QPC(string text, Font font, double angle, object measurer)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return 0;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                return GetTextWidth(text, font, angle, graphics);
        }

        /// <summary>
        /// Height of the axis (major tick, label gap, label line and title with its gap) measured with the graphics; kept in
        /// MeasuredHeight, the label line's height in m_fLabelAreaSize (the frame sets it to -1 to have it measured again).
        /// With the layout's title autoplacement the drawing sets the title beyond the labels, else at its distance from
        /// the axis. The labels at the ticks that width is divided into (as CalculateTicks divides the graph) are
        /// measured into LabelWidths, in axis order.
        /// </summary>
        internal float MeasureHeight(AxisLayout layout, int index, double min, double max, Graphics graphics, float width, bool remeasure)
        {
            if (!remeasure && MeasuredHeight > 0 && m_fLabelAreaSize >= 0)
                return MeasuredHeight;
            float height = (float)m_dAxisThickness;
            if (m_majorTickStyle != null)
                height += m_majorTickStyle.m_iLineLength;
            m_fLabelAreaSize = 0;
            if (m_bLabelsVisible && m_labelsFont != null && graphics != null)
            {
                if (m_labelsFont.m_fontWinforms == null)
                    m_labelsFont.CalculateWinformsFont();
                m_fLabelAreaSize = MeasureTextHeight(LabelTextToMeasure(max), m_labelsFont.m_fontWinforms, m_dLabelsAngle, graphics);
                height += m_iLabelTickGap + m_fLabelAreaSize;
                LabelWidths.Clear();
                string numberFormat = m_strLabelsNumberFormat, timeFormat = m_strLabelsTimeFormat, format = "0";
                float labelWidth = Math.Max(1f, Math.Max(GetTextWidth(LabelTextToMeasure(min), m_labelsFont.m_fontWinforms, m_dLabelsAngle, graphics), GetTextWidth(LabelTextToMeasure(max), m_labelsFont.m_fontWinforms, m_dLabelsAngle, graphics)));
                int count = m_bAutoDivSpacing ? Math.Max(1, (int)(width / labelWidth)) : m_iMajorDivCount;
                foreach (double tick in CalculateRealValues(min, max, 0, count, ref numberFormat, ref timeFormat, ref format) ?? new double[0])
                {
                    if (min <= tick && tick <= max)
                        LabelWidths.Add(GetTextWidth(LabelTextToMeasure(tick), m_labelsFont.m_fontWinforms, m_dLabelsAngle, graphics));
                }
            }
            if (m_title != null && m_title.m_bVisible && m_title.m_font != null && graphics != null)
            {
                if (m_title.m_font.m_fontWinforms == null)
                    m_title.m_font.CalculateWinformsFont();
                // The title's extent takes the gap 012 keeps beyond the text (log10 of the font size times 5).
                m_title.m_fScaleLabelGap = (float)Math.Log(m_title.m_font.Size, 10) * 5f;
                float titleHeight = m_fWidthOfLabelsTitleRot = MeasureTextHeight(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, graphics) + m_title.m_fScaleLabelGap;
                if (layout != null && layout.m_bXAxisTitleAutoplacement)
                    height += titleHeight;
                else
                    height = Math.Max(height, m_title.m_iDistanceFromAxis + titleHeight);
            }
            MeasuredHeight = height;
            return height;
        }

        /// <summary>The axis' share of the layout (its measured height).</summary>
        internal float LevelOutAxis(AxisLayout layout, int index, double min, double max, object yAxesLayout, int blockSize, bool remeasure)
        {
            return MeasuredHeight > 0 ? MeasuredHeight : 0;
        }

        /// <summary>Labels of the first and last tick as last measured (MinValue: measure again).</summary>
        internal LinkedList<double> LabelCache = new LinkedList<double>(new double[] { double.MinValue, double.MinValue });

        /// <summary>Tick values for an automatic division over the given pixel width, and their number format.</summary>
        internal double[] AUB(int width, out string format, double min, double max)
        {
            int divCount;
            double division = DTB(width, out divCount);
            return FTB(division, min, max, out format);
        }

        /// <summary>Division steps of the axis' scale (Precision: the major division).</summary>
        internal AxisScaleState ScaleState
        {
            get
            {
                AxisScaleState state = new AxisScaleState();
                state.Divisions.Precision = m_dMajorDivMagnitude;
                return state;
            }
        }

        internal class AxisScaleState
        {
            internal AxisDivisions Divisions = new AxisDivisions();
        }

        internal class AxisDivisions
        {
            internal double Precision;
        }

        #endregion

        #region Render state

        // What the drawing keeps between frames (made by InitializeRenderState).
        internal object m_renderState;
        internal object m_rectangleX;
        internal RectangleRD m_cart;
        internal RectangleRD m_cart2;
        internal RectangleF m_rectangleViewport;
        internal RectangleF m_rectangleViewportLow;
        internal int m_fillLevelLT;

        // Tick caches of the two sweep passes: minor (GK, IK) and major (HK, JK).
        internal List<object> GK = new List<object>();
        internal List<object> IK = new List<object>();
        internal List<object> HK = new List<object>();
        internal List<object> JK = new List<object>();

        internal void InitializeRenderState(ViewXY view)
        {
            m_renderState = view;
            m_rectangleX = SegmentRectangle;
        }

        /// <summary>The axis' scale nibs are drawn (025's X axis drawing hands it on as drawNibs): the mouse may scale the axis (MCC).</summary>
        internal bool HasDebugMode(ViewXY view)
        {
            return MCC(view);
        }

        /// <summary>The axis line runs past the margins (not in this chart).</summary>
        internal bool UOC(ViewXY view)
        {
            // No setting of this chart extends the axis line past the margins.
            return false;
        }

        /// <summary>Resampled levels of the series are drawn (not in this chart: the series draw their own points).</summary>
        internal bool IsRenderingResampleLevel(ViewXY view)
        {
            // No resampled level is kept: the series draw their own points.
            return false;
        }

        internal void UpdateResamplingLevel(ViewXY view)
        {
            // Right empty: no resampled level is kept to update (IsRenderingResampleLevel).
        }

        /// <summary>The middle of the axis lies inside the stack segment (one segment per axis here).</summary>
        internal bool IsMidlineInside(int index)
        {
            return m_stackSegment != null;
        }

        /// <summary>The axis is split into segments by its scale breaks.</summary>
        internal bool CalculateAndSetSegmentLayoutForSC(int renderingLoop)
        {
            return GPC(renderingLoop);
        }

        /// <summary>The graph segment at the pixel, or null outside it.</summary>
        internal fxplx cuilb(int x, int y, int index, bool includeEdges)
        {
            fxplx segment = GraphSegment;
            if (segment == null || !segment.Bounds.Contains(x, y))
                return null;
            return segment;
        }

        /// <summary>
        /// The ticks are calculated again for the render size (the custom ticks taken again, the labels measured anew) and the
        /// axis' segments are built (011: cjlzr; 025: WK): on the primary page one per scale break part of Minimum..Maximum,
        /// with its pixels in the graph (marginLeft..width - marginRight, marginTop..height - marginBottom) and its tick values;
        /// a sweeping axis gets the same parts one range on (the next sweep page over the same pixels) as its secondary page.
        /// Each page keeps its label formats and pixels per axis value.
        /// </summary>
        internal void CalculateTicks(int width, int height, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            ITB();
            internal_UpdateScaleRotElements();
            cjlzr.nwegk.Clear();
            cjlzr.nwegl.Clear();
            WK.A.Clear();
            WK.C.Clear();
            float left = marginLeft, right = width - marginRight, top = marginTop, bottom = height - marginBottom;
            double range = m_dMaximum - m_dMinimum, scaleRange = ILC(m_dMaximum) - ILC(m_dMinimum);
            if (right <= left || bottom <= top || !(range > 0) || !(scaleRange > 0))
                return;
            // The parts' ends: Minimum, each break's begin and end inside the range (in order), Maximum; each part's
            // break after it (its index in IL, -1 after the last part), whose gap the readers draw beside the part.
            List<double> ends = new List<double> { m_dMinimum };
            List<int> breakAfter = new List<int>();
            List<ScaleBreak> breaks = new List<ScaleBreak>(IL ?? new List<ScaleBreak>());
            breaks.Sort((a, b) => a.m_dBegin.CompareTo(b.m_dBegin));
            foreach (ScaleBreak scaleBreak in breaks)
            {
                if (scaleBreak.m_dBegin > ends[ends.Count - 1] && scaleBreak.m_dEnd < m_dMaximum && scaleBreak.m_dBegin < scaleBreak.m_dEnd)
                {
                    ends.Add(scaleBreak.m_dBegin);
                    ends.Add(scaleBreak.m_dEnd);
                    breakAfter.Add(IL.IndexOf(scaleBreak));
                }
            }
            ends.Add(m_dMaximum);
            breakAfter.Add(-1);
            // Labels that fit the graph width decide the automatic division.
            if (m_labelsFont.m_fontWinforms == null)
                m_labelsFont.CalculateWinformsFont();
            float labelWidth = Math.Max(1f, Math.Max(QPC(LabelTextToMeasure(m_dMinimum), m_labelsFont.m_fontWinforms, m_dLabelsAngle, null), QPC(LabelTextToMeasure(m_dMaximum), m_labelsFont.m_fontWinforms, m_dLabelsAngle, null)));
            int pages = m_enumScrollMode == XAxisScrollMode.Sweeping ? 2 : 1;
            for (int page = 0; page < pages; page++)
            {
                double offset = page * range;
                string numberFormat = m_strLabelsNumberFormat, timeFormat = m_strLabelsTimeFormat, format = "0";
                for (int part = 0; part + 1 < ends.Count; part += 2)
                {
                    float x1 = left + (float)((ILC(ends[part]) - ILC(m_dMinimum)) / scaleRange * (right - left));
                    float x2 = left + (float)((ILC(ends[part + 1]) - ILC(m_dMinimum)) / scaleRange * (right - left));
                    if (m_bReversed)
                    {
                        float x = x1;
                        x1 = left + right - x2;
                        x2 = left + right - x;
                    }
                    int count = m_bAutoDivSpacing ? Math.Max(1, (int)((x2 - x1) / labelWidth)) : m_iMajorDivCount;
                    double[] ticks = CalculateRealValues(ends[part] + offset, ends[part + 1] + offset, page, count, ref numberFormat, ref timeFormat, ref format);
                    fxplx segment = new fxplx(ends[part] + offset, ends[part + 1] + offset, breakAfter[part / 2], new RectangleRD(x1, top, x2 - x1, bottom - top));
                    segment.jrdun = ticks;
                    global::A.VH vh = new global::A.VH();
                    vh.A = segment.jrdug;
                    vh.C = segment.jrduh;
                    vh.I = segment.jrduk;
                    vh.L = ticks;
                    vh.J = new RectangleF(x1, top, x2 - x1, bottom - top);
                    (page == 0 ? cjlzr.nwegk : cjlzr.nwegl).Add(segment);
                    (page == 0 ? WK.A : WK.C).Add(vh);
                }
                bool time = m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime;
                fxplw labels = page == 0 ? cjlzr.nwegm : cjlzr.nwegn;
                UH scale = page == 0 ? WK.F : WK.H;
                labels.mkfmn = time ? timeFormat : numberFormat;
                labels.mkfmq = scale.I = (right - left) / range;
                scale.C = numberFormat;
                scale.F = timeFormat;
            }
            TK = UK = 0;
        }

        internal void XPC(int width, int height, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            CalculateTicks(width, height, marginLeft, marginTop, marginRight, marginBottom);
        }

        internal void cuiku(int width, int height, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            CalculateTicks(width, height, marginLeft, marginTop, marginRight, marginBottom);
        }

        internal void GetGridBoundaries(int width, int height, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            CalculateTicks(width, height, marginLeft, marginTop, marginRight, marginBottom);
        }

        /// <summary>The minimum was lowered by coercion: the labels are measured again.</summary>
        internal void BGC()
        {
            internal_UpdateScaleRotElements();
        }

        #endregion

        #region Panning and mouse

        /// <summary>A logarithmic axis is panned in pixels (converted back to values), a linear one in values.</summary>
        internal bool HPC()
        {
            return m_scaleType == ScaleType.Logarithmic;
        }

        /// <summary>
        /// Pan by pixels: the mouse moved from previousOffset to position; min and max move by the values of those
        /// pixels (opposite to the mouse, reversed on a reversed axis), and previousOffset becomes position.
        /// </summary>
        internal void AFC(ViewXY view, int deltaX, ref int previousOffset, int position, int unused, ref double min, ref double max, double range)
        {
            int moved = position - previousOffset;
            previousOffset = position;
            if (moved == 0 || view == null || view.chart == null)
                return;
            int width = view.chart.ActualWidthInt - view.m_iMarginLeft - view.m_iMarginRight - 1;
            if (width <= 0)
                return;
            double shift = moved * (max - min) / width;
            if (m_bReversed)
                shift = -shift;
            min -= shift;
            max -= shift;
        }

        /// <summary>The chart the triggering events are raised with.</summary>
        internal TriggeringEventTarget m_oTargetImage
        {
            get { return new TriggeringEventTarget(m_chart); }
        }

        internal class TriggeringEventTarget
        {
            private readonly LightningChart m_target;

            internal TriggeringEventTarget(LightningChart chart)
            {
                m_target = chart;
            }

            /// <summary>Raises the triggering position event with the target's chart as the last argument.</summary>
            internal void Invoke(Triggering.TrigPositionChangedHandler handler, bool found, double level, double position, ILevelTriggable series, TriggeringEventTarget target)
            {
                if (handler != null)
                    handler(found, level, position, series as PointLineSeriesBase, target != null ? target.m_target : m_target);
            }
        }

        #endregion

        #region Intensity grid placement

        /// <summary>The X range's length in values, for a series placed over the axis.</summary>
        internal AxisRangeLength m_axisXAndIntensityGridSeriesData
        {
            get { return new AxisRangeLength { m_dblAxisRangeLength = m_dMaximum - m_dMinimum }; }
        }

        internal class AxisRangeLength
        {
            internal double m_dblAxisRangeLength;
        }

        /// <summary>The axis' range in scale units (log units on a log axis) and the graph rectangle (null outside a view).</summary>
        internal global::A.VH m_axisYAndIntensityGridSeriesData
        {
            get
            {
                RectangleAxisRelated segment = SegmentRectangle;
                if (segment == null)
                    return null;
                global::A.VH data = new global::A.VH();
                data.A = ToScaleValue(m_dMinimum);
                data.C = ToScaleValue(m_dMaximum);
                data.J = segment.Rectangle;
                return data;
            }
        }

        #endregion
    }
}
