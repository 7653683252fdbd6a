using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: the members that the views, the chart and the axes of the newer build use on both
    /// X and Y axes (layout rectangles and sizes, pending zoom and pan ranges, mouse-over parts, custom ticks in
    /// value order, the log mapping). Several are other names of AxisBase's and AxisXYBase's own members.
    /// </summary>
    public partial class AxisXYBase
    {
        /// <summary>Part of the axis the mouse is over (the axis body, the near or the far nib).</summary>
        internal enum TL
        {
            None,
            C,
            F,
            H,
        }

        /// <summary>Part of the axis that is pressed (as <see cref="TL"/>).</summary>
        internal enum RL
        {
            None,
            C,
            F,
            H,
        }

        internal static class MouseObjectState
        {
            internal const MouseItemBase.ObjectMouseState Idle = MouseItemBase.ObjectMouseState.Idle;
            internal const MouseItemBase.ObjectMouseState DropTarget = MouseItemBase.ObjectMouseState.DropTarget;
        }

        internal enum SeriesDropStates
        {
            None,
            Target,
        }

        internal enum ScrollBarBtnState
        {
            Normal,
            Pressed,
        }

        /// <summary>The view this axis belongs to.</summary>
        internal ViewXY M
        {
            get { return m_owner as ViewXY; }
        }

        /// <summary>The hovered and the pressed part are the axis' own selection and drag (same order of parts).</summary>
        internal TL KVB { get { return (TL)m_selection; } }
        internal RL PP { get { return (RL)m_dragEvent; } }
        [NonSerialized]
        internal TL m_titleOnMajorTickMark = TL.None;
        [NonSerialized]
        internal SeriesDropStates SeriesDropState = SeriesDropStates.None;
        [NonSerialized]
        internal ScrollBarBtnState ScrollBarState = ScrollBarBtnState.Normal;
        [NonSerialized]
        internal bool m_bIsMouseOverMajorTickAxis;

        /// <summary>Axis area (labels, ticks and title) in pixels: the active area the hit test reads.</summary>
        internal ref RectangleF HZB => ref m_rectActiveArea;
        /// <summary>Maximum and minimum scale nib rectangles.</summary>
        internal ref RectangleF GZB => ref m_rectNibMax;
        internal ref RectangleF FZB => ref m_rectNibMin;
        /// <summary>Rectangle of the axis line.</summary>
        internal ref RectangleF EZB => ref m_rectPrimary;
        /// <summary>Extra thickness of the labels; -1 until measured.</summary>
        [NonSerialized]
        internal float AWB = -1;
        /// <summary>Height of the labels in pixels.</summary>
        [NonSerialized]
        internal int NVB;
        /// <summary>First tick value of the current labels.</summary>
        [NonSerialized]
        internal double QZB;
        [NonSerialized]
        internal int RZB;
        [NonSerialized]
        internal bool JWB = true;
        [NonSerialized]
        internal bool IWB;
        [NonSerialized]
        internal float m_fMarginSize;
        [NonSerialized]
        internal int m_iSkipCounterForMouseEvents;

        /// <summary>Range the zoom is going to set (the zoom's new range BWB/CWB, which BeforeZooming reports).</summary>
        internal ref double targetMinimum { get { return ref BWB; } }
        internal ref double targetMaximum { get { return ref CWB; } }
        /// <summary>Range the pan is going to set.</summary>
        [NonSerialized]
        internal double targetPanningMinimum;
        [NonSerialized]
        internal double targetPanningMaximum;
        /// <summary>New range of a rectangle zoom or a scaling drag, before it is applied.</summary>
        [NonSerialized]
        internal double BWB;
        [NonSerialized]
        internal double CWB;
        /// <summary>Range when the pan started.</summary>
        [NonSerialized]
        internal double DWB;
        [NonSerialized]
        internal double EWB;
        /// <summary>Range when the mouse button (or the touch) went down: a pan moves it by the distance from there.</summary>
        [NonSerialized]
        internal double MZB;
        [NonSerialized]
        internal double NZB;
        /// <summary>Zoom rectangle corners given to the axis, in pixels.</summary>
        [NonSerialized]
        internal PointFloat m_zoomStart;
        [NonSerialized]
        internal PointFloat m_zoomStop;
        [NonSerialized]
        internal bool m_bZoomCoordsSet;

        /// <summary>Custom ticks in value order.</summary>
        internal List<CustomAxisTick> WVB
        {
            get { return CachedCustomTicks; }
        }

        internal bool RevertEnabled
        {
            get { return m_bRevertEnabled; }
            set { m_bRevertEnabled = value; }
        }

        /// <summary>The value in the axis' logarithmic scale.</summary>
        internal double SIE(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal double JUB(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal double CalcLogValue(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal double ValueToLog(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal double ToLogValue(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        internal double ApplyLogarithmicMapping(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        /// <summary>Whether the point is on the axis.</summary>
        internal bool IIC(int x, int y)
        {
            return IsMouseOver(x, y, false);
        }

        internal bool Internal_MouseIsNearOrInsideAxis(int x, int y)
        {
            return MouseIsOverPrimary(x, y);
        }

        internal bool HitTest(int x, int y)
        {
            return IsMouseOver(x, y, false);
        }

        /// <summary>Whether the axis takes part in the view's drawing.</summary>
        internal bool QME(ViewXY view)
        {
            return m_bVisible && view != null;
        }

        /// <summary>Log scale ticks.</summary>
        internal double[] QIE()
        {
            return createLogAxisDiv();
        }

        /// <summary>Ticks of the range for the given axis length.</summary>
        internal double[] PIE(double minimum, double maximum, float length)
        {
            return createAxisDiv(minimum, maximum, length);
        }

        /// <summary>Tick values of the interval over the range; format gets the labels' format.</summary>
        internal double[] TIE(double interval, double min, double max, out string format)
        {
            var ticks = new List<double>();
            if (interval > 0)
            {
                double first = Math.Ceiling(min / interval) * interval;
                for (int i = 0; first + i * interval <= max + m_cdDIT && i < 10000; i++)
                    ticks.Add(first + i * interval);
            }
            format = VIE(interval);
            return ticks.ToArray();
        }

        /// <summary>Label format for the tick step.</summary>
        internal void UIE(double step, ref string format, ref double unit)
        {
            unit = step;
            format = VIE(step);
        }

        internal string VIE()
        {
            return VIE(m_dMaximum - m_dMinimum);
        }

        private string VIE(double step)
        {
            return (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime) ? GetDateTimeFormat(step) : m_strLabelsNumberFormat;
        }

        internal void SaveCurrentRange()
        {
            m_dSavedMinimum = m_dMinimum;
            m_dSavedMaximum = m_dMaximum;
            m_bRangeSaved = true;
        }

        internal void ApplyMouseDownOrUpScreenCoordinates(ViewXY view, int x, int y)
        {
            NE = x;
            OE = y;
            MZB = m_dMinimum;
            NZB = m_dMaximum;
        }

        /// <summary>Keeps the zoom rectangle corners.</summary>
        internal void TLE(PointFloat start, PointFloat stop)
        {
            m_zoomStart = start;
            m_zoomStop = stop;
            m_bZoomCoordsSet = true;
        }

        /// <summary>Forgets the zoom rectangle corners.</summary>
        internal void SMD()
        {
            // The next zoom stores its own corners (TLE).
            m_bZoomCoordsSet = false;
        }

        /// <summary>Whether the cached graphics of the axis are to be rebuilt.</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            bool dirty = m_bRefreshRequired;
            m_bRefreshRequired = false;
            return dirty;
        }

        internal void StartContinuousScaling()
        {
            if (m_onScalingContinuation)
                ContinueScaling();
        }

        internal void DoResetAxisScalingIfDirty(ViewXY view)
        {
            if (!m_bVisible && m_onScalingContinuation)
                StopScalingContinuation();
        }

        internal bool MoveMouse(MouseEventArgs e, MouseEventType type, object position, bool hit, bool updateSeries, bool handled)
        {
            return EFC(e, type, A.MB.A, hit, updateSeries, handled);
        }

        /// <summary>The views' mouse pass goes to the axis' own step (EFC: scrolling by the axis, scaling by its nibs),
        /// which tests the mouse over the axis and its nibs (MB.F) as the pass does; the pass's flags go on as they come.</summary>
        internal override bool ProcessMouseEvent(MouseEventArgs e, MouseEventType type, MouseActionSorce source, bool a, bool b, bool c)
        {
            return EFC(e, type, A.MB.F, a, b, c);
        }

        /// <summary>Whether the point is on the axis; the X axis overrides it.</summary>
        internal virtual bool PointFitsInside(int x, int y)
        {
            return IsMouseOver(x, y, false);
        }

        /// <summary>Releases the rendering objects of the axis (its draw data); the X axis overrides it to drop its
        /// 3D label lists as well.</summary>
        internal virtual void DisconnectFromRelated()
        {
            QEC();
        }
    }
}
