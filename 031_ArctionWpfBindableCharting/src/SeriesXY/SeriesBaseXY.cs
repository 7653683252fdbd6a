using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.Titles;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of an XY view's
    /// series. A series is drawn against the X and Y axes its indices choose (MB, NB once resolved).
    /// </summary>
    [Serializable]
    public abstract class SeriesBaseXY : MouseItemBase
    {
        internal bool m_bVisible = true;
        internal bool m_bLimitYToStackSegment;
        internal int m_iAxisXIndex;
        internal int m_iAxisYIndex;
        internal MouseOverHighlight m_mouseHighlight = MouseOverHighlight.None;
        internal Color m_colorSimpleHighlight = Color.FromArgb(128, Color.White);
        internal bool m_bContinuousOverScaleBreak;
        internal bool m_bShowInLegendBox = true;

        /// <summary>
        /// Highlight state: iHigh counts the blink steps of a blinking highlight, HB tells whether the series was
        /// drawn highlighted.
        /// </summary>
        [NonSerialized]
        internal int iHigh;
        [NonSerialized]
        internal bool HB;
        [NonSerialized]
        internal bool m_bHighlighted;

        /// <summary>
        /// The resolved axes (MB the X axis, NB the Y axis), the view that owns the series (F) and its chart (H);
        /// null until YDC resolves them.
        /// </summary>
        [NonSerialized]
        internal AxisX MB;
        [NonSerialized]
        internal AxisY NB;
        [NonSerialized]
        internal Views.ViewXY.ViewXY F;
        [NonSerialized]
        internal LightningChartUltimate H;

        protected SeriesBaseXY()
        {
        }

        protected SeriesBaseXY(Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            if (owner != null)
            {
                m_iAxisXIndex = Math.Max(0, owner.m_listXAxes.IndexOf(axisX));
                m_iAxisYIndex = Math.Max(0, owner.m_listYAxes.IndexOf(axisY));
                YDC(owner);
            }
        }

        protected SeriesBaseXY(Views.ViewXY.ViewXY owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Sets the series up with its default parts; the series types add theirs.
        /// </summary>
        protected virtual void Construct()
        {
            // The base series' parts are set by its field initializers; the series types create theirs here.
        }

        /// <summary>
        /// Places the series in view, on the axes it was given (their indices are taken from view).
        /// </summary>
        internal void EWD(Views.ViewXY.ViewXY view)
        {
            F = view;
            H = view != null ? view.m_chart : null;
            if (view != null)
            {
                if (MB != null)
                    m_iAxisXIndex = Math.Max(0, view.m_listXAxes.IndexOf(MB));
                if (NB != null)
                    m_iAxisYIndex = Math.Max(0, view.m_listYAxes.IndexOf(NB));
            }
        }

        /// <summary>
        /// The series' text in a legend box (returns whether the series shows there).
        /// </summary>
        internal virtual bool JGC(out string sText)
        {
            sText = ToString();
            return m_bShowInLegendBox;
        }

        /// <summary>
        /// The colour of the series' text in a legend box.
        /// </summary>
        internal virtual Color TFC()
        {
            return Color.White;
        }

        /// <summary>
        /// Removes the series' data.
        /// </summary>
        public virtual void Clear()
        {
            KEC(false);
        }

        /// <summary>
        /// Drops the data the series was drawn from (the series types keep theirs).
        /// </summary>
        internal virtual void VFC()
        {
            // The base series keeps no draw data (the view makes its screen points anew each frame); the types that keep some drop theirs.
        }

        /// <summary>
        /// The series' data was changed from outside: it is drawn anew.
        /// </summary>
        public virtual void InvalidateData()
        {
            WDC(this, this, 32, "");
        }

        /// <summary>
        /// A number of a CSV file, written with a decimal point or comma.
        /// </summary>
        internal static double CUD(string text)
        {
            return double.Parse(text.Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the series' points from a CSV file; false when the series keeps no points of that kind.
        /// </summary>
        public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // Only the polygon series has a CSV form in this build; it overrides this.
            return false;
        }

        /// <summary>
        /// Writes the series' points to a CSV file; false when the series keeps no points of that kind.
        /// </summary>
        public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // Only the polygon series has a CSV form in this build; it overrides this.
            return false;
        }

        internal AxisX m_axisX
        {
            get { return MB; }
        }

        internal AxisY m_axisY
        {
            get { return NB; }
        }

        public AxisX AssignedAxisX
        {
            get { return MB; }
        }

        public AxisY AssignedAxisY
        {
            get { return NB; }
        }

        /// <summary>
        /// Whether the series' axes are resolved in view.
        /// </summary>
        internal bool GWD(Views.ViewXY.ViewXY view)
        {
            return F == view && MB != null && NB != null && view.m_listXAxes.Contains(MB) && view.m_listYAxes.Contains(NB);
        }

        /// <summary>
        /// Resolves the series' axes in view from their indices (an index the view lacks leaves the axis null).
        /// </summary>
        internal void YDC(Views.ViewXY.ViewXY view)
        {
            F = view;
            H = view.m_chart;
            MB = 0 <= m_iAxisXIndex && m_iAxisXIndex < view.m_listXAxes.Count ? view.m_listXAxes[m_iAxisXIndex] : null;
            NB = 0 <= m_iAxisYIndex && m_iAxisYIndex < view.m_listYAxes.Count ? view.m_listYAxes[m_iAxisYIndex] : null;
        }

        internal bool AreTitleColorsDefined(Views.ViewXY.ViewXY view)
        {
            return GWD(view);
        }

        internal void UpdateSeriesTitleColors(Views.ViewXY.ViewXY view)
        {
            YDC(view);
        }

        internal bool IsHighlighted()
        {
            return m_bHighlighted;
        }

        /// <summary>
        /// Ends the series' highlight; the chart draws again when redraw is set.
        /// </summary>
        internal void CancelHighlight(bool redraw)
        {
            m_bHighlighted = false;
            iHigh = 0;
            if (redraw)
                Decomposition(this, this, 0, null);
        }
    }
}
