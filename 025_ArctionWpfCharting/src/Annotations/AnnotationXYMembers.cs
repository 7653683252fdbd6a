// Members of the XY annotation written from their callers: 012's annotation code itself (its assigned axes and
// mouse-down state), the XY view, and the chart's annotation drawing in both of its versions, over the
// annotation's own state.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace Arction.Wpf.Charting.Annotations
{
    public partial class AnnotationXY
    {
        /// <summary>The X and Y axes the annotation's axis values are on.</summary>
        [NonSerialized] internal AxisX m_axisXAssigned;
        [NonSerialized] internal AxisY m_axisYAssigned;

        // State of a mouse drag: the press point and the relative offset then, as the press stores them.
        internal PointFloat m_ptMouseDown { get { return m_pnMouseDown; } set { m_pnMouseDown = value; } }
        internal PointFloat m_pnRelativeOffsetOnMouseDown { get { return m_pnMouseDownLocationRelativeOffset; } set { m_pnMouseDownLocationRelativeOffset = value; } }
        [NonSerialized] internal PointFloat m_ptSweepDistMouseDownPage0;
        [NonSerialized] internal PointFloat m_ptSweepDistMouseDownPage1;
        /// <summary>Where a drag takes the location on the main page: where it was drawn at the press plus the drag's movement.</summary>
        internal int m_nSweepLocationX { get { return (int)(m_pnMouseDownLocationMain.X + V); } }
        internal float m_sweepLocationY { get { return m_pnMouseDownLocationMain.Y + AB; } }
        [NonSerialized] internal bool m_bMouseIsOn;

        internal bool m_bClipOnScaleBreak = true;
        internal bool m_bRenderBehindAxes;

        [NonSerialized] internal List<BatchTextDrawItem> m_batchTextDrawItems = new List<BatchTextDrawItem>();

        // 011's drawing code's names.
        [NonSerialized] internal RectangleRD cjkzk;
        [NonSerialized] internal System.Collections.Generic.List<fxpqn> cjmcy;
        [NonSerialized] internal System.Collections.Generic.List<fxpqn> cjmcz;
        [NonSerialized] internal System.Collections.Generic.List<fxpqn> cjmda;
        [NonSerialized] internal fxpqn cjmdb;
        [NonSerialized] internal DrawData cjmdc;
        [NonSerialized] internal DrawData cjmdd;
        [NonSerialized] internal bool[] cjmdf = new bool[2];
        [NonSerialized] internal bool cjmfi;

        #region Assigned axes under their other names

        internal AxisX MB
        {
            get { return m_axisXAssigned; }
        }

        internal AxisY NB
        {
            get { return m_axisYAssigned; }
        }

        internal AxisX cjklr
        {
            get { return m_axisXAssigned; }
        }

        internal AxisY cjkls
        {
            get { return m_axisYAssigned; }
        }

        internal AxisX m_assignedXAxis
        {
            get { return m_axisXAssigned; }
            set { m_axisXAssigned = value; }
        }

        internal AxisY m_assignedYAxis
        {
            get { return m_axisYAssigned; }
            set { m_axisYAssigned = value; }
        }

        /// <summary>
        /// The X axis the annotation's axis values are on.
        /// </summary>
        public AxisX AssignedXAxis
        {
            get { return m_axisXAssigned; }
        }

        /// <summary>Assigns the X axis by its index (the drawing code's name).</summary>
        internal void SKC(int index)
        {
            AssignXAxisIndex = index;
        }

        /// <summary>Assigns the Y axis by its index (the drawing code's name).</summary>
        internal void RKC(int index)
        {
            AssignYAxisIndex = index;
        }

        #endregion

        /// <summary>
        /// The annotation's mouse state.
        /// </summary>
        internal ObjectMouseState MouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        /// <summary>
        /// Change notice with flags (012's annotation code).
        /// </summary>
        internal void OnNodeChanged(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        /// <summary>
        /// Measures the annotation's text with the chart's text measure (even when the text is hidden, when
        /// bEvenIfHidden is set).
        /// </summary>
        internal void ReMeasureText(bool bEvenIfHidden)
        {
            LightningChart chart = m_chart;
            if (chart == null || m_textStyle == null || m_textStyle.m_font == null)
                return;
            if (!bEvenIfHidden && !m_textStyle.m_bVisible)
                return;
            if (m_textStyle.m_font.m_fontWinforms == null)
                m_textStyle.m_font.RecreateWinformsFont();
            m_rectTextMeasured = chart.TV(m_strText, m_textStyle.m_font.m_fontWinforms);
        }

        /// <summary>
        /// True when the annotation can be drawn in the view: it has both its axes.
        /// </summary>
        internal bool MJC(ViewXY view)
        {
            return m_axisXAssigned != null && m_axisYAssigned != null;
        }

        internal bool hxnrk(ViewXY view)
        {
            return MJC(view);
        }

        /// <summary>Takes the view's theme colors; nothing of the annotation follows the theme.</summary>
        internal bool DoThemeCheck(ViewXY view)
        {
            // Right empty: the annotation keeps its own colours when the view's theme changes (none is theme-bound).
            return false;
        }

        /// <summary>The series region the annotation marks is updated on the next frame.</summary>
        internal void SetSeriesRegionOfInterest()
        {
            GEC();
        }

        /// <summary>The border sizes are recalculated on the next frame.</summary>
        internal void UpdateBorderSizeAdjustmentVariables(ViewXY view)
        {
            GEC();
        }

        /// <summary>
        /// The geometry of a part is rebuilt for the X range of a segment (the drawing code's names).
        /// </summary>
        internal void VJC(double dXMin, double dXMax, int iPart)
        {
            DGC(dXMin, dXMax, iPart);
        }

        internal void hxnry(double dXMin, double dXMax, int iPart)
        {
            DGC(dXMin, dXMax, iPart);
        }

        internal void hxnrm(bool bUseGraphicsRenderer)
        {
            // The text measured before the export draws it (011's drawing reads the size as cjkzk).
            NJC(bUseGraphicsRenderer);
            cjkzk = m_rectTextMeasured;
        }

        internal void xcxvh(int iPart)
        {
            DGC(0, 0, iPart);
        }

        internal void xcxvi(int iPart)
        {
            DGC(0, 0, iPart);
        }

        /// <summary>True when the part of the given segment is to be drawn.</summary>
        internal bool xcxvn(int iPart, int iSegment, object segment)
        {
            return m_bVisible && MJC(null);
        }

        internal void xcxvo(object segment, int iPart, bool bOption)
        {
            DGC(segment, iPart, bOption);
        }

        /// <summary>Whether the user may move the annotation and use it with the mouse (011's chart message
        /// annotation turns both off).</summary>
        internal bool m_bAllowDragging = true;

        internal bool m_bUserInteraction
        {
            get { return m_bMouseInteraction; }
            set { m_bMouseInteraction = value; }
        }
    }
}
