using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.BindableCharting.Axes;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the view's field block, constructor and public collections are in
    /// no part of the tree): the view's chart, axes, point-line series, margins and graph area.
    /// </summary>
    public partial class ViewXY
    {
        internal LightningChartUltimate m_chart;
        internal List<AxisX> m_listXAxes;
        internal List<SeriesXY.PointLineSeries> m_listPointLineSeries;
        internal Maps.Map m_map;
        internal int m_iMarginLeft;
        internal int m_iMarginTop;
        internal int m_iMarginRight;
        internal int m_iMarginBottom;

        /// <summary>
        /// The area inside the margins where the series are drawn, in the chart's coordinates.
        /// </summary>
        internal Rectangle GraphAreaRect;

        /// <summary>
        /// A view of chart with one X axis and no series.
        /// </summary>
        public ViewXY(LightningChartUltimate chart)
        {
            m_chart = chart;
            m_listXAxes = new List<AxisX> { new AxisX(this) };
            m_listPointLineSeries = new List<SeriesXY.PointLineSeries>();
        }

        public LightningChartUltimate LightningChartUltimate
        {
            get { return m_chart; }
        }

        public List<AxisX> XAxes
        {
            get { return m_listXAxes; }
            set { m_listXAxes = value; }
        }

        public List<SeriesXY.PointLineSeries> PointLineSeries
        {
            get { return m_listPointLineSeries; }
            set { m_listPointLineSeries = value; }
        }

        /// <summary>
        /// Lays the graph area out inside the margins of a chart of the given size.
        /// </summary>
        internal void SetGraphArea(int width, int height)
        {
            GraphAreaRect = new Rectangle(m_iMarginLeft, m_iMarginTop,
                System.Math.Max(0, width - m_iMarginLeft - m_iMarginRight),
                System.Math.Max(0, height - m_iMarginTop - m_iMarginBottom));
        }
    }
}
