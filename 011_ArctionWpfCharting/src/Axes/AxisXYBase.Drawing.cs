// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the axis between frames
// (draw data, rectangles, indexes, sizes, label formats, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisXYBase
    {
        /// <summary>What a mouse drag on the axis is doing (the 025 view's names).</summary>
        internal enum AxisMouseStates
        {
            None,
            Zoom,
            Pan,
            SelectWheelOrRightButtonPan
        }

        /// <summary>The axis' drag (PE): a nib drag changes one end of the range (zoom), a drag on the line scrolls it (pan).</summary>
        internal AxisMouseStates AxisMouseState
        {
            get
            {
                if (PE == OB.C || PE == OB.F)
                    return AxisMouseStates.Zoom;
                if (PE == OB.B)
                    return AxisMouseStates.Pan;
                return AxisMouseStates.None;
            }
        }

        /// <summary>Widest label (pixels) as last measured by the layout (011: cjlwo); -1: measure again.</summary>
        internal int RF;

        /// <summary>End point labels are drawn while the major ticks are fewer than the threshold (-1: always).</summary>
        internal int m_iEndPointMajorTickThreshold = -1;

        /// <summary>Theme colours (WPF) of the labels and the axis line.</summary>
        internal MediaColor m_labelsFontColorUI;
        internal MediaColor m_axisColorUI;

        /// <summary>First and last bar groups of the drawing (011's names: cjlzk, cjlzl; 025's bar layout: PK, QK).</summary>
        internal global::A.EH cjlzk;
        internal global::A.EH cjlzl;
        internal global::A.EH PK;
        internal global::A.EH QK;

        // Other values the drawing keeps on the axis.
        internal double cjmap;
        internal ref int cjlwo => ref RF;
        /// <summary>The grid strips' colour (GridStripColor).</summary>
        internal ColorRD cjmar => m_colorGrid;
        internal ref RectangleF cjlym => ref GM;
        internal int m_fSize;
        internal bool DrawLayered;
        /// <summary>The range a zoom-out sets back straight into the axis (025's ZoomOutPopFromStack); the view's
        /// UpdateAxisLayout applies it with SetRange.</summary>
        internal double m_dRangeMinimum
        {
            get { return m_dRestoredMinimum; }
            set { m_dRestoredMinimum = value; m_bRangeRestored = true; }
        }
        internal double m_dRangeMaximum
        {
            get { return m_dRestoredMaximum; }
            set { m_dRestoredMaximum = value; m_bRangeRestored = true; }
        }
        internal double m_dRestoredMinimum;
        internal double m_dRestoredMaximum;
        internal bool m_bRangeRestored;

        /// <summary>The custom ticks under the drawing's names.</summary>
        internal List<CustomAxisTick> cjlwz
        {
            get { return ZC; }
        }

        /// <summary>The value's pixel on the axis (X or Y), not rounded.</summary>
        internal float GetScreenPositionNotRounded(double value, object unused = null)
        {
            AxisX axisX = this as AxisX;
            if (axisX != null)
                return axisX.ValueToCoord(value);
            AxisY axisY = this as AxisY;
            return axisY != null ? axisY.ValueToCoord(value) : 0;
        }

        internal float ValueToCoordinate(double value, bool useDIP, object unused = null)
        {
            return GetScreenPositionNotRounded(value);
        }

        /// <summary>The point is over the axis (its line, labels or title area).</summary>
        internal bool IsMouseOverAxis(int x, int y)
        {
            return IsMouseOver(x, y);
        }

        internal bool IsPositionOverAxisLine(int x, int y)
        {
            return IsMouseOver(x, y);
        }

        internal bool IsPositionOverAxisArea(int x, int y)
        {
            return IsMouseOver(x, y);
        }

        internal bool IsPointOverAxis(int x, int y)
        {
            return IsMouseOver(x, y);
        }

        /// <summary>Rectangle of the axis' labels the drawing moves along the axis.</summary>
        internal ref RectangleF cjmag => ref JM;
    }
}
