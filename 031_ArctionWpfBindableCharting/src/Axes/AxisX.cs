using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the X axis of an XY view. It
    /// maps values of its range to horizontal coordinates of the view's graph area and back, and scrolls the range
    /// to its ScrollPosition.
    /// </summary>
    [Serializable]
    public class AxisX : AxisXYBase
    {
        internal double m_dScrollPos;
        // 045 sets no scroll mode and moves its X axis through ScrollPosition alone.
        internal XAxisScrollMode m_enumScrollMode = XAxisScrollMode.Scrolling;

        /// <summary>
        /// The axis' scale breaks, in value order; the gap of each is left empty in pixels.
        /// </summary>
        internal List<ScaleBreak> LL;

        /// <summary>
        /// Triggering (the static X grids drawn when the axis triggers) and sweeping (the gap left ahead of the new
        /// data, in percent of the range) options, and the grid segment the axis draws in (-1: the whole area).
        /// </summary>
        internal Triggering m_triggering = new Triggering();
        internal double m_dSweepingGapPercents = 10;
        internal int m_iGridSegmentIndex = -1;

        /// <summary>
        /// The frame's layout of the axis: its start pixel (-1 until laid out), the pixels of its range and of the
        /// second sweeping page (xDataStyleScreenCoord), the screen rectangles of its data and of the sweeping
        /// gap, the sweeping phase being drawn, and whether the axis has been put to its window once.
        /// </summary>
        [NonSerialized]
        internal float pixelsXAxisStartX = -1f;
        [NonSerialized]
        internal AxisScreenCoordinates xDataStyleScreenCoord = new AxisScreenCoordinates();
        [NonSerialized]
        internal System.Drawing.Rectangle xAxisScreenRect;
        [NonSerialized]
        internal System.Drawing.Rectangle sweepAreaRect;
        [NonSerialized]
        internal int m_iSweepingPhase;
        [NonSerialized]
        internal bool setToWindowOnce;

        /// <summary>
        /// The scale breaks laid out for the frame (CreateScaleBreakListForMinMax).
        /// </summary>
        [NonSerialized]
        internal ScaleBreakList Objects;

        /// <summary>
        /// The section of the axis (between its scale breaks) being drawn; 0 without scale breaks.
        /// </summary>
        [NonSerialized]
        internal int DL;

        /// <summary>
        /// The part of the graph area the axis covers, with the values at its ends; null while the axis is laid out
        /// over the whole graph area.
        /// </summary>
        internal AxisArea SegmentArea;

        /// <summary>
        /// The mapping the axis was last drawn with, and the pixels per value it used; null until it is drawn.
        /// </summary>
        internal RenderMapping RenderMapping;
        internal PixelTransform PixelTransform;

        /// <summary>
        /// The pixel rectangle of the axis' area on the chart's surface (UK) and on the other drawing surfaces
        /// (VK).
        /// </summary>
        [NonSerialized]
        internal System.Drawing.RectangleF UK;
        [NonSerialized]
        internal System.Drawing.RectangleF VK;

        /// <summary>
        /// The sections a sweeping axis cycles through (ZK) and the one being drawn (WK; -1 for none).
        /// </summary>
        [NonSerialized]
        internal CycleSections ZK = new CycleSections();
        [NonSerialized]
        internal int WK = -1;

        /// <summary>
        /// Whether the axis draws in cycling sections on surface (a sweeping axis does on the chart's surface).
        /// </summary>
        internal bool DRC(int surface)
        {
            return m_enumScrollMode == XAxisScrollMode.Sweeping && surface == 0;
        }

        public AxisX(Views.ViewXY.ViewXY view)
            : base(view)
        {
        }

        public XAxisScrollMode ScrollMode
        {
            get { return m_enumScrollMode; }
            set { m_enumScrollMode = value; }
        }

        /// <summary>
        /// The newest X value shown. In Scrolling mode the range moves to end here, keeping its width; in None the
        /// position is only kept. The chart draws again.
        /// </summary>
        public double ScrollPosition
        {
            get { return m_dScrollPos; }
            set
            {
                m_dScrollPos = value;
                if (m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    double dRange = m_dMaximum - m_dMinimum;
                    SetRange(value - dRange, value);
                }
                InvalidateParent(0, null);
            }
        }

        /// <summary>
        /// The horizontal coordinate of value in the view's graph area; a reversed axis runs from right to left.
        /// The chart lays its graph area out in device-independent units, so useDIP gives the same coordinate either
        /// way.
        /// </summary>
        public float ValueToCoord(double value, bool useDIP)
        {
            return FRC(value, m_dMinimum, m_dMaximum);
        }

        /// <summary>
        /// The value at horizontal coordinate coord of the view's graph area (the inverse of ValueToCoord).
        /// </summary>
        public void CoordToValue(float coord, out double value, bool useDIP)
        {
            Rectangle area = m_view.GraphAreaRect;
            double fraction = (coord - area.Left) / (double)area.Width;
            if (m_bReversed)
                fraction = 1 - fraction;
            value = RangeValue(fraction, m_dMinimum, m_dMaximum);
        }

        /// <summary>
        /// The horizontal coordinate of value.
        /// </summary>
        internal float FRC(double value, bool useDIP)
        {
            return FRC(value, m_dMinimum, m_dMaximum);
        }

        /// <summary>
        /// The horizontal coordinate of value when the axis shows minimum to maximum (a scale-break segment or a
        /// sweeping page shows a part of the range).
        /// </summary>
        internal float FRC(double value, double minimum, double maximum)
        {
            Rectangle area = m_view.GraphAreaRect;
            double fraction = RangeFraction(value, minimum, maximum);
            if (m_bReversed)
                fraction = 1 - fraction;
            return (float)(area.Left + fraction * area.Width);
        }

        /// <summary>
        /// The horizontal pixel of value.
        /// </summary>
        internal float GetPositionPixelXY(double value, bool useDIP)
        {
            return FRC(value, useDIP);
        }

        /// <summary>
        /// The value at horizontal pixel x.
        /// </summary>
        internal double PixelToValue(int x)
        {
            double value;
            CoordToValue(x, out value, false);
            return value;
        }

        /// <summary>
        /// The scale breaks that lie in minimum to maximum (all of them for the double range), with the range they
        /// span (NaN, NaN for none).
        /// </summary>
        internal ScaleBreakList CreateScaleBreakListForMinMax(double minimum, double maximum, out double rangeMin, out double rangeMax, bool includeEdges)
        {
            ScaleBreakList list = new ScaleBreakList();
            rangeMin = rangeMax = double.NaN;
            if (LL != null)
            {
                foreach (ScaleBreak scaleBreak in LL)
                {
                    if (scaleBreak.m_dBegin < minimum || maximum < scaleBreak.m_dEnd)
                        continue;
                    list.Breaks.Add(scaleBreak);
                    rangeMin = double.IsNaN(rangeMin) ? scaleBreak.m_dBegin : Math.Min(rangeMin, scaleBreak.m_dBegin);
                    rangeMax = double.IsNaN(rangeMax) ? scaleBreak.m_dEnd : Math.Max(rangeMax, scaleBreak.m_dEnd);
                }
            }
            return list;
        }

        /// <summary>
        /// The pixels of the axis' range on the scene (x), and for a sweeping axis those of the page before it
        /// (x2).
        /// </summary>
        internal void ConvertSourceToScreen(int sceneRight, int sceneBottom, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            xDataStyleScreenCoord.x = new List<float> { FRC(m_dMinimum, false), FRC(m_dMaximum, false) };
            xDataStyleScreenCoord.x2 = null;
            if (m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                double range = m_dMaximum - m_dMinimum;
                xDataStyleScreenCoord.x2 = new List<float> { FRC(m_dMinimum - range, m_dMinimum - range, m_dMaximum - range), FRC(m_dMaximum - range, m_dMinimum - range, m_dMaximum - range) };
            }
        }

        /// <summary>
        /// The width of text drawn in font, turned by angle (degrees), in pixels of graphics.
        /// </summary>
        internal static float MeasureStringWinforms(string text, System.Drawing.Font font, double angle, System.Drawing.Graphics graphics)
        {
            System.Drawing.SizeF size = graphics.MeasureString(text ?? "", font);
            double radians = angle * Math.PI / 180.0;
            return (float)(Math.Abs(size.Width * Math.Cos(radians)) + Math.Abs(size.Height * Math.Sin(radians)));
        }

        internal bool HasScaleBreaks()
        {
            return LL != null && LL.Count > 0;
        }

        /// <summary>
        /// The axis' area that covers horizontal pixel x, or null when x is outside the graph area.
        /// </summary>
        internal AxisArea GetAreaAt(int x, int y)
        {
            if (SegmentArea != null)
                return SegmentArea.Bounds.Left <= x && x <= SegmentArea.Bounds.Right ? SegmentArea : null;
            Rectangle area = m_view.GraphAreaRect;
            if (x < area.Left || area.Right < x)
                return null;
            return new AxisArea(area, m_dMinimum, m_dMaximum);
        }
    }

    /// <summary>
    /// Written for this build from its callers: a horizontal stretch of the graph area and the values at its ends.
    /// </summary>
    internal class AxisArea
    {
        internal RectangleF Bounds;
        internal double ValueMin;
        internal double ValueMax;

        internal AxisArea(RectangleF bounds, double valueMin, double valueMax)
        {
            Bounds = bounds;
            ValueMin = valueMin;
            ValueMax = valueMax;
        }
    }

    /// <summary>
    /// Written for this build from its callers: the sections of a cycling X axis (A).
    /// </summary>
    internal class CycleSections
    {
        internal List<global::A.ZH> A = new List<global::A.ZH>();
    }

    /// <summary>
    /// Written for this build from its callers: pixels per value of an axis as it was drawn.
    /// </summary>
    internal class PixelTransform
    {
        internal double Factor;
    }

    /// <summary>
    /// Written for this build from its callers: how an axis mapped its values when it was drawn.
    /// </summary>
    internal class RenderMapping
    {
        internal PixelTransform Transform;
    }

    /// <summary>
    /// Written for this build from its callers: a break in an axis' scale from m_dBegin to m_dEnd, drawn as a gap
    /// of m_fGap pixels.
    /// </summary>
    [Serializable]
    public class ScaleBreak
    {
        internal float m_fGap;
        internal double m_dBegin;
        internal double m_dEnd;
    }

    /// <summary>
    /// Written for this build from its callers: the scale breaks laid out for a frame.
    /// </summary>
    internal class ScaleBreakList
    {
        internal List<ScaleBreak> Breaks = new List<ScaleBreak>();

        /// <summary>
        /// Drops the list's breaks (the axis keeps its own).
        /// </summary>
        internal void DisposeObject()
        {
            Breaks.Clear();
        }
    }

    /// <summary>
    /// Written for this build from its callers: the pixels of an X axis' range (x) and of the sweeping page before
    /// it (x2; null when the axis doesn't sweep).
    /// </summary>
    internal class AxisScreenCoordinates
    {
        internal List<float> x;
        internal List<float> x2;
    }

    /// <summary>
    /// Written for this build from its callers: an X axis' triggering options, its static grids.
    /// </summary>
    [Serializable]
    public class Triggering : ChartNode
    {
        internal StaticXGridOptions m_staticXGridMajorOptions = new StaticXGridOptions();
        internal StaticXGridOptions m_staticXGridMinorOptions = new StaticXGridOptions();
    }

    /// <summary>
    /// Written for this build from its callers: a static X grid, drawn behind or in front of the series.
    /// </summary>
    [Serializable]
    public class StaticXGridOptions : ChartNode
    {
        internal bool m_bVisible;
        internal bool m_bBehind = true;
        internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(60, System.Drawing.Color.White);
    }
}
