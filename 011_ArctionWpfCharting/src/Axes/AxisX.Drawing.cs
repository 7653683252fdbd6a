// Written from its callers (the chart's XY drawing in 011 and 025): the X axis' segments (one per scale break part and
// sweep page), the rectangles, indexes and flags the drawing keeps on the axis, and its value-to-pixel steps, under
// the names that code uses (011's cj*/cui* and 025's two-letter names).
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Labels of a set of X axis segments (011's drawing): time format, time units and pixels per axis value.
    /// </summary>
    internal class fxplw
    {
        internal string mkfmn = "";
        internal int mkfmo;
        internal double mkfmq;
    }
}

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisX
    {
        /// <summary>Scale of a set of segments (025's drawing names it A.UH and AxisX.UH).</summary>
        internal class UH : global::A.UH
        {
        }

        /// <summary>025's segments: A on the primary sweep page, C on the secondary; F and H their scales.</summary>
        internal class SegmentSet
        {
            internal List<global::A.VH> A = new List<global::A.VH>();
            internal List<global::A.VH> C = new List<global::A.VH>();
            internal UH F = new UH();
            internal UH H = new UH();
        }

        /// <summary>011's segments: nwegk on the primary sweep page, nwegl on the secondary; nwegm and nwegn their labels.</summary>
        internal class SegmentLayout
        {
            internal List<fxplx> nwegk = new List<fxplx>();
            internal List<fxplx> nwegl = new List<fxplx>();
            internal fxplw nwegm = new fxplw();
            internal fxplw nwegn = new fxplw();

            // The other drawings' names of the two pages' segments and labels.
            internal List<fxplx> segpath { get { return nwegk; } }
            internal List<fxplx> Primary { get { return nwegk; } }
            internal List<fxplx> Current { get { return nwegk; } }
            internal List<fxplx> segpathsc { get { return nwegl; } }
            internal List<fxplx> Secondary { get { return nwegl; } }
            internal List<fxplx> Previous { get { return nwegl; } }
            internal fxplw segpathContainer { get { return nwegm; } }
            internal fxplw segpathscContainer { get { return nwegn; } }
        }

        internal SegmentSet WK = new SegmentSet();
        internal SegmentLayout cjlzr = new SegmentLayout();

        /// <summary>Pixel X coordinate of an axis value (011's title and mini scale placement).</summary>
        internal float CalcPositionX(double value)
        {
            return ValueToCoord(value);
        }

        internal SegmentLayout m_layoutSegment { get { return cjlzr; } }
        internal SegmentLayout m_gridSegments { get { return cjlzr; } }
        internal SegmentLayout m_sweepData { get { return cjlzr; } }

        /// <summary>Labels of the page being drawn (011's segment lookup keeps them).</summary>
        internal fxplw m_cachedAxisSegments;

        /// <summary>The segment and scale being drawn (025: AL, ZK; 011: cjlzv) and the secondary page's segment index.</summary>
        internal global::A.VH AL;
        internal UH ZK;
        internal fxplx cjlzv;
        internal int UK;

        internal int cjlzo
        {
            get { return TK; }
            set { TK = value; }
        }

        internal int cjlzp
        {
            get { return UK; }
            set { UK = value; }
        }

        /// <summary>The scale breaks active in the axis range (none unless the drawing sets them).</summary>
        internal List<ScaleBreak> IL = new List<ScaleBreak>();

        internal List<ScaleBreak> cjmad
        {
            get { return IL; }
            set { IL = value; }
        }

        internal List<ScaleBreak> m_listScaleBreaks
        {
            get { return IL; }
            set { IL = value; }
        }

        internal List<ScaleBreak> m_listActiveScaleBreaks
        {
            get { return IL; }
            set { IL = value; }
        }

        /// <summary>Graph and axis rectangles the drawing lays out (011).</summary>
        internal RectangleRD cjlzm;
        internal RectangleRD cjlzn;
        internal ref System.Drawing.RectangleF MJ => ref GM;

        /// <summary>The series of the axis are shifted by scrolling (011: cjlzq): in Scrolling mode the draw data already
        /// built moves with the range and only the new points are mapped and joined to it.</summary>
        internal bool VK { get { return m_enumScrollMode == XAxisScrollMode.Scrolling; } }

        internal bool cjlzq
        {
            get { return VK; }
        }

        /// <summary>The tick value being searched, title and units offsets.</summary>
        internal double YJ;
        /// <summary>The title's extent across the axis, its text and the gap kept beyond it (012's m_fWidthOfLabelsTitleRot;
        /// MeasureHeight writes it).</summary>
        internal ref float DL => ref m_fWidthOfLabelsTitleRot;
        internal double EL;




        internal List<CustomAxisTick> AG
        {
            get { return ZC; }
        }

        /// <summary>The axis has scale breaks in its range (the drawing splits it in segments).</summary>
        internal bool GPC(int index)
        {
            return IL != null && IL.Count > 0;
        }

        internal bool cuikb(int index)
        {
            return GPC(index);
        }

        internal bool HasScaleBreaks(int index)
        {
            return GPC(index);
        }

        /// <summary>The active scale breaks that overlap min..max; the range is returned as it is.</summary>
        internal List<ScaleBreak> GetScaleBreaks(double min, double max, out double adjustedMin, out double adjustedMax, bool includeEnds)
        {
            adjustedMin = min;
            adjustedMax = max;
            List<ScaleBreak> list = new List<ScaleBreak>();
            if (IL != null)
            {
                foreach (ScaleBreak scaleBreak in IL)
                {
                    if (includeEnds ? (scaleBreak.m_dEnd >= min && scaleBreak.m_dBegin <= max) : (scaleBreak.m_dEnd > min && scaleBreak.m_dBegin < max))
                        list.Add(scaleBreak);
                }
            }
            return list;
        }

        /// <summary>The value on the axis' scale (its logarithm on a logarithmic axis).</summary>
        internal double ILC(double value)
        {
            return qtdur(value);
        }

        /// <summary>
        /// Pixel of a value in a segment left..right (width pixels): linear with scale pixels per value from
        /// minimum, logarithmic between logMin and logMax.
        /// </summary>
        internal double JPC(double minimum, double logMin, double logMax, double value, double scale, double width, float left, float right)
        {
            double offset;
            if (m_scaleType == ScaleType.Logarithmic)
                offset = logMax == logMin ? 0 : (qtdur(value) - logMin) * width / (logMax - logMin);
            else
                offset = (value - minimum) * scale;
            return m_bReversed ? right - offset : left + offset;
        }

        internal double cuikf(double minimum, double logMin, double logMax, double value, double scale, double width, float left, float right)
        {
            return JPC(minimum, logMin, logMax, value, scale, width, left, right);
        }

        internal float ValueToCoordInRange(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float[] LPC(double[] values, double min, double max)
        {
            return internal_ValuesToCoords(values, min, max);
        }

        /// <summary>Label text of a value as the layout measures it: the FormatValueLabel handler's text (the base's RLC,
        /// which the drawing asks before it formats the value with the ticks' format), else the value in the label formats.</summary>
        internal string LabelTextToMeasure(double value)
        {
            string text = RLC(value);
            return string.IsNullOrEmpty(text) ? FormatAxisValue(value, m_strLabelsTimeFormat, m_strLabelsNumberFormat) : text;
        }

        /// <summary>Widest label (pixels along the axis), measured with the engine (true) or the chart's text
        /// measurer (false): 012's getVisibleLabelsDigitCount.</summary>
        internal int DPC(bool primary)
        {
            return getVisibleLabelsDigitCount(primary);
        }

        /// <summary>
        /// Custom tick values in min..max with their major flags, lengths and colours, and the longest tick.
        /// </summary>
        internal double[] VPC(double min, double max, ref bool[] majorFlags, ref double[] lengths, ref int[] colors, bool drawGrid, bool drawAxis, ref double maxLength)
        {
            return GetCustomTicksInRange(min, max, ref majorFlags, ref lengths, ref colors, ref maxLength);
        }

        internal int[] WPC(PointFloat[] points, int[] customColors, bool[] majorFlags, ViewXY view, int top, int height, GridOptions grid)
        {
            if (points == null)
                return null;
            int[] colors = new int[points.Length];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = customColors != null && i < customColors.Length ? customColors[i] : grid.m_color.ToArgb();
            return colors;
        }

        /// <summary>The drawing's per-axis data is rebuilt on the next frame.</summary>
        internal void FreeDrawData()
        {
            // Dropping the references is the whole step: the next frame makes the draw data again.
            AL = null;
            cjlzv = null;
        }

        // What the drawing keeps on the axis between frames (draw data, rectangles, indexes, sizes, flags).
        internal double m_dGridEvenOddFirstValue;
        internal int m_iLabelMaxWidth;
        internal DrawData m_minorGridDrawDataPrimary;
        internal DrawData m_majorGridDrawDataPrimary;
        internal int m_iOutlinedSegmentID;
        internal DrawData KK;
        internal DrawData LK;
        internal RectangleRD m_colorBand_InnerRectangle;
        internal double m_dMaxLabelHeight;
        internal ColorRD m_gridStripFill;
        internal DrawData m_minorGridDrawDataSecondary;
        internal DrawData m_majorGridDrawDataSecondary;
        internal RectangleRD m_rectangle1;
        internal RectangleRD m_rectangle0;
        internal int iActiveScaleBreakOnPrimaryAxis;
        internal int m_iSegmentIndex;
        internal int m_iStepIndexForScaleBreakStyleChecking;
        internal int m_iStackSegmentIndex;
        internal DrawData MK;
        internal DrawData NK;
        internal float m_fSizeWeight;
        internal int m_iEdgePointIndex1;
        /// <summary>The labels' font and the label line's height as MeasureHeight measured it (the title placement's names).</summary>
        internal SharedFont m_font => m_labelsFont;
        internal int m_iMaxLabelHeight => (int)m_fLabelAreaSize;
        internal DrawData cjlzh;
        internal DrawData cjlzj;
        internal DrawData m_xValuesDrawData;
        internal DrawData m_xExtremumDrawData;
        internal int m_axisIndex;
        internal bool m_bGridNeedsUpdate;
        internal int m_iEdgePointIndex2;
        internal int m_iBandSeriesLoopSegmentIndex;
        internal bool m_bCustomTicksChanged;
        internal RectangleRD m_rectAxis;
        internal List<DrawData> m_minorTickDrawDatasPrimary;
        internal List<DrawData> m_minorTickDrawDatasSecondary;
        internal List<DrawData> m_majorTickDrawDatasPrimary;
        internal List<DrawData> m_majorTickDrawDatasSecondary;
        internal double m_maxHeatmapLabelHeight;
        internal double m_unitsHeight;
        internal int m_recordingsCount;
        internal RectangleRD rcSegment;
        internal RectangleRD rcSegment2;
        internal RectangleRD m_rdOldClip_SeriesX;
        internal RectangleRD m_rdOldClip_SeriesY;
        internal RectangleRD GraphSegmentMinMax;
        internal RectangleRD GraphSegmentLimitMinMax;
        internal double cjlzy;
        internal double cjlzz;
        /// <summary>The area the export draws the axis' first and second part in (cjlzm, cjlzn), as its stock series read it.</summary>
        internal RectangleRD m_rectFGraphAreaClipMinMax
        {
            get { return cjlzm; }
        }

        internal RectangleRD m_rectFGraphAreaClipMinMaxStack
        {
            get { return cjlzn; }
        }
        internal int m_iTempLeftTick;
        internal int m_iSegmentNumberActive;
        internal int m_max_preceding_fillLT;
        internal ViewXY ParentView;
        internal fxplw cjlzu;
        internal ViewXY m_viewRelated;
        /// <summary>Height of the labels below the axis (011: cjlxf, 025: DG), measured by MeasureHeight; -1: measure again.</summary>
        internal float m_fLabelAreaSize;
        internal ref float cjlxf => ref m_fLabelAreaSize;
        internal ref float DG => ref m_fLabelAreaSize;
        internal int m_iRenderPass;
        internal bool m_bRenderPending;
        internal float MeasuredHeight;
        internal int m_iState;
        internal int m_currentStateIndex;
        internal int m_selectedPage;

        /// <summary>Widths of the labels last measured (MeasureHeight), in axis order (pixels).</summary>
        internal List<float> LabelWidths = new List<float>();

        internal List<CustomAxisTick> m_arrCustomTicks
        {
            get { return ZC; }
        }

        // Value to pixel under the other names the drawing gives it (with the range given: in that range).
        internal float GetPx(double value, bool useDIP, object unused = null)
        {
            return ValueToCoord(value);
        }

        internal float GetPx(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float GetCoordByValueXY(double value, bool useDIP)
        {
            return ValueToCoord(value);
        }

        internal float GetCoordByValueXY(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float perFromVal(double value, bool useDIP, object unused = null)
        {
            return ValueToCoord(value);
        }

        internal float CalcScaleToScreen(double value, bool useDIP)
        {
            return ValueToCoord(value);
        }

        internal RectangleRD m_rectRenderingTempRectOff1;
        internal RectangleRD renderRect;
        internal RectangleRD m_colorBand_OuterRectangle;
        internal RectangleRD actualRenderRect;
        internal RectangleRD m_rectMaxNib;
        internal RectangleRD m_rectMinNib;
        internal ref System.Drawing.RectangleF OJ => ref IM;
        internal ref System.Drawing.RectangleF NJ => ref HM;

        internal override void SetSeriesRegionOfInterest()
        {
            FreeDrawData();
        }

        // Pixel to value and the scale's kind under the other names the views give them.
        internal bool PixelToValue(int xCoord, out double value, bool rangeValidation)
        {
            return CoordToValue(xCoord, out value, rangeValidation);
        }

        internal double CoordToValueAt(int xCoord)
        {
            double value;
            CoordToValue(xCoord, out value, false);
            return value;
        }

        internal double cuilf(int xCoord)
        {
            return CoordToValueAt(xCoord);
        }

        /// <summary>The axis runs from right to left (011's name).</summary>
        internal bool cuikc()
        {
            return m_bReversed;
        }

        internal bool IsLog10Mode()
        {
            return m_scaleType == ScaleType.Logarithmic && m_dLogBase == 10;
        }

        internal float YFC(double value, double min, double max)
        {
            return internal_ValueToCoord(value, min, max);
        }

        internal float PixelsFromAxisvalues(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        internal float ValueToPixelPositionForaxisX(double value, bool useDIP, object unused)
        {
            return ValueToCoord(value);
        }

        /// <summary>The axis' rectangle as the drawing laid it out.</summary>
        internal RectangleRD GetBoundsRect()
        {
            return cjlzm;
        }

        /// <summary>Height of a text rotated by the angle (degrees), as the graphics measures it.</summary>
        internal static float MeasureTextHeight(string text, System.Drawing.Font font, double angle, System.Drawing.Graphics graphics)
        {
            if (string.IsNullOrEmpty(text) || font == null || graphics == null)
                return 0;
            System.Drawing.SizeF size = graphics.MeasureString(text, font);
            double radians = angle * System.Math.PI / 180.0;
            return (float)(System.Math.Abs(size.Width * System.Math.Sin(radians)) + System.Math.Abs(size.Height * System.Math.Cos(radians)));
        }

        /// <summary>First and last bar group on the axis (null without bars; the Y axis measures its margins with them): the
        /// groups the horizontal bar layout keeps in PK and QK.</summary>
        internal BarRenderData AS { get { return (BarRenderData)PK; } }
        internal BarRenderData BS { get { return (BarRenderData)QK; } }

        /// <summary>The XY view that holds the axis (null when the axis is not in a view).</summary>
        internal ViewXY m_ownerView
        {
            get { return owner as ViewXY; }
        }
    }
}
