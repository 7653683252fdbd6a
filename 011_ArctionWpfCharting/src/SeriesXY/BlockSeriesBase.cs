// Written from its callers (the chart's rendering, legend and cursor-tracking code, and the programs that feed
// real-time samples): no source of this class is in the tree.
using System.Collections.Generic;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    /// <summary>
    /// Base of the series that keep their data in blocks of samples (sample data block series, lite line
    /// series): a line colour and width, a title, and the series event markers.
    /// </summary>
    [Description("Base of the series that keep their data in blocks of samples.")]
    public abstract partial class BlockSeriesBase : SeriesBaseXY
    {
        internal ColorRD m_color = new ColorRD(255, 255, 255, 0);
        internal double m_dLineWidth = 1;
        internal SeriesTitle m_title;
        internal List<SeriesEventMarker> m_listSeriesEventMarkers = new List<SeriesEventMarker>();

        /// <summary>
        /// When set, the data sliding of the series does not repeat old samples.
        /// </summary>
        internal bool m_bNoRepetition;
        internal bool m_dataSliding;

        protected BlockSeriesBase()
        {
        }

        protected BlockSeriesBase(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            m_axisX = axisX;
            m_axisY = axisY;
            if (owner != null)
            {
                // The index is -1 when the axis is not in the owner's list.
                if (axisX != null)
                    m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
                if (axisY != null)
                    m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);
            }
        }

        protected override void Construct()
        {
            base.Construct();
            m_title = new SeriesTitle(this);
        }

        // 011's name of the line colour.
        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public System.Windows.Media.Color Color
        {
            get { return (System.Windows.Media.Color)m_color; }
            set
            {
                m_color = (ColorRD)value;
                InvalidateData();
            }
        }

        public double LineWidth
        {
            get { return m_dLineWidth; }
            set
            {
                m_dLineWidth = value;
                InvalidateData();
            }
        }

        public SeriesTitle Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                InvalidateData();
            }
        }

        public List<SeriesEventMarker> SeriesEventMarkers
        {
            get { return m_listSeriesEventMarkers; }
        }

        internal override void _InvalidateCachedData()
        {
            // The clip mask made for the last frame is freed; the drawing makes it again.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cachedMask);
        }
    }
}
