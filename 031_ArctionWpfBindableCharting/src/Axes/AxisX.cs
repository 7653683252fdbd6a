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
        /// position is only kept.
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
    /// Written for this build from its callers: a break in an axis' scale, drawn as a gap of m_fGap pixels.
    /// </summary>
    [Serializable]
    public class ScaleBreak
    {
        internal float m_fGap;
    }
}
