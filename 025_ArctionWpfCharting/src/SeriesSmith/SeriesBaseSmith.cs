// Written from its callers (the Smith view, its data cursor and legend box).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesRound;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.SeriesSmith
{
    /// <summary>
    /// Base class of the Smith series: its points (impedances in ohms), line and point styles, and the axis
    /// they are drawn on.
    /// </summary>
    [Serializable]
    [Description("Smith series base class.")]
    public abstract class SeriesBaseSmith : SeriesBaseRound
    {
        internal SmithSeriesPoint[] m_aPoints = new SmithSeriesPoint[0];
        internal LineStyle m_lineStyle;
        internal PointShapeStyle m_pointStyle;
        internal bool m_bLineVisible = true;
        internal bool m_bPointsVisible;
        internal bool m_bEnableCursorTracking = true;
        /// <summary>The series is drawn; its legend check box shows this state and a release on it toggles it.</summary>
        internal bool m_bVisible = true;
        [NonSerialized]
        private Views.LegendBoxMouseObject m_legendBoxObject;

        internal SeriesBaseSmith()
        {
            Construct();
        }

        internal SeriesBaseSmith(IChartNode owner)
            : base(owner)
        {
            Construct();
        }

        private void Construct()
        {
            m_lineStyle = new LineStyle(this);
            m_pointStyle = new PointShapeStyle(this);
            m_title = new RoundSeriesTitle(this);
        }

        /// <summary>The Smith axis of the owner view (025's name).</summary>
        internal AxisSmith PB
        {
            get
            {
                ViewSmith view = owner as ViewSmith;
                return view != null ? view.Axis : null;
            }
        }

        /// <summary>The series' legend box entry: its check box and title bounds as the legend drawing (ADD) keeps them.</summary>
        internal Views.LegendBoxMouseObject cjktm
        {
            get { return m_legendBoxObject ?? (m_legendBoxObject = new Views.LegendBoxMouseObject(this)); }
        }

        /// <summary>The Smith axis of the owner view (011's name).</summary>
        internal AxisSmith theAxis
        {
            get { return PB; }
        }

        /// <summary>
        /// Line style of the series.
        /// </summary>
        [Description("Line style of the series.")]
        public LineStyle LineStyle
        {
            get { return m_lineStyle; }
            set
            {
                m_lineStyle = value ?? new LineStyle(this);
                m_lineStyle.TDC(this);
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// Points of the series: impedances in ohms.
        /// </summary>
        [Description("Points of the series: impedances in ohms.")]
        public SmithSeriesPoint[] Points
        {
            get { return m_aPoints; }
            set
            {
                m_aPoints = value ?? new SmithSeriesPoint[0];
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// The line through the points is drawn.
        /// </summary>
        [DefaultValue(true)]
        [Description("The line through the points is drawn.")]
        public bool LineVisible
        {
            get { return m_bLineVisible; }
            set
            {
                m_bLineVisible = value;
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// The points are drawn.
        /// </summary>
        [DefaultValue(false)]
        [Description("The points are drawn.")]
        public bool PointsVisible
        {
            get { return m_bPointsVisible; }
            set
            {
                m_bPointsVisible = value;
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public RoundSeriesTitle Title
        {
            get { return m_title as RoundSeriesTitle; }
            set
            {
                m_title = value;
                if (m_title != null)
                    m_title.TDC(this);
                RefreshGraphics(true);
            }
        }
    }
}
