// Written from its callers (the polar and Smith series, the round views, their legend boxes and markers, and
// the chart's round-series drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewRound;

namespace Arction.Wpf.Charting.SeriesRound
{
    /// <summary>
    /// Base class of the series of the round views: visibility in the legend, clipping to the graph circle,
    /// auto-fit and marker snapping, the title, the value-range palette and its legend format.
    /// </summary>
    [Serializable]
    [Description("Round series base class.")]
    public abstract class SeriesBaseRound : MouseMoveItem, IDisposable
    {
        private bool m_bAllowMarkerSnapping = true;
        private bool m_bClipInsideGraph = true;
        private bool m_bIncludeInAutoFit = true;
        private CenterClipping m_centerClipping = CenterClipping.Center;

        internal bool m_bShowInLegendBox = true;

        /// <summary>Set while the series is highlighted from its legend box entry.</summary>
        [NonSerialized]
        internal bool m_bLegendHighlight;

        /// <summary>Set when the series' draw data has to be rebuilt.</summary>
        [NonSerialized]
        internal bool VG = true;

        internal BorderedFilledTitle m_title;

        internal ValueRangePalette m_palette;
        internal PolarColorStyle m_ColorStyle = PolarColorStyle.LineStyle;
        internal string m_strUnitsText = "";
        internal string m_strLegendBoxValuesFormat = "G";

        /// <summary>Part of the series hit by the last mouse test.</summary>
        [NonSerialized]
        internal PointLineSeries.ObjectType I = PointLineSeries.ObjectType.None;

        internal SeriesBaseRound()
        {
        }

        internal SeriesBaseRound(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>Owner node under 012's series' name.</summary>
        internal ChartNode A
        {
            get { return owner as ChartNode; }
        }

        /// <summary>
        /// Owner view.
        /// </summary>
        [Browsable(false)]
        public ViewRoundBase OwnerView
        {
            get { return owner as ViewRoundBase; }
        }

        /// <summary>
        /// Event markers can snap to the series.
        /// </summary>
        [DefaultValue(true)]
        [Description("Event markers can snap to the series.")]
        public bool AllowMarkerSnapping
        {
            get { return m_bAllowMarkerSnapping; }
            set { m_bAllowMarkerSnapping = value; }
        }

        /// <summary>
        /// Only the part of the series inside the graph circle is drawn.
        /// </summary>
        [DefaultValue(true)]
        [Description("Only the part of the series inside the graph circle is drawn.")]
        public bool ClipInsideGraph
        {
            get { return m_bClipInsideGraph; }
            set
            {
                m_bClipInsideGraph = value;
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// The series is taken into account when the view is fitted to its data.
        /// </summary>
        [DefaultValue(true)]
        [Description("The series is taken into account when the view is fitted to its data.")]
        public bool IncludeInAutoFit
        {
            get { return m_bIncludeInAutoFit; }
            set { m_bIncludeInAutoFit = value; }
        }

        /// <summary>
        /// Whether the series is clipped at the center or at the axis' inner circle.
        /// </summary>
        [Description("Whether the series is clipped at the center or at the axis' inner circle.")]
        public CenterClipping CenterClipping
        {
            get { return m_centerClipping; }
            set
            {
                m_centerClipping = value;
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// Palette of the series' colouring by value, amplitude or angle.
        /// </summary>
        [Description("Value range palette.")]
        public ValueRangePalette ValueRangePalette
        {
            get { return m_palette; }
            set
            {
                m_palette = value;
                if (m_palette != null)
                    m_palette.TDC(this);
                RefreshGraphics(true);
            }
        }

        public PolarColorStyle ColorStyle
        {
            get { return m_ColorStyle; }
            set
            {
                m_ColorStyle = value;
                RefreshGraphics(true);
            }
        }

        /// <summary>
        /// True when the series has no title to show in the legend box.
        /// </summary>
        internal bool GIC
        {
            get { return m_title == null; }
        }

        /// <summary>
        /// Marks the draw data rebuilt on the next frame, and asks for a frame when bInvalidate is set.
        /// </summary>
        internal void RefreshGraphics(bool bInvalidate)
        {
            VG = true;
            if (bInvalidate)
                SDC(this, this, 0u, "");
        }

        /// <summary>
        /// The title and legend box entry are drawn again; a frame is asked for when bInvalidate is set.
        /// </summary>
        internal void SeriesSetTitleAndLegendDirty(bool bInvalidate)
        {
            if (m_title != null)
                m_title.m_rectDraw = System.Drawing.Rectangle.Empty;
            if (bInvalidate)
                SDC(this, this, 0u, "");
        }

    }
}
