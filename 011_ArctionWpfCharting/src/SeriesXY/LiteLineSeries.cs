// Written from its callers (the chart's rendering and cursor-tracking code): no source of this class is in
// the tree.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    /// <summary>
    /// Light line series: points in X order, kept in blocks and appended at the end.
    /// </summary>
    [Description("Light line series: points in X order, appended at the end.")]
    public class LiteLineSeries : BlockSeriesBase
    {
        internal List<SeriesPoint> m_points = new List<SeriesPoint>();

        public LiteLineSeries()
        {
            Construct();
        }

        public LiteLineSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner, axisX, axisY)
        {
            Construct();
        }

        protected override Freezable CreateInstanceCore()
        {
            // A Freezable's clone starts from a new instance of its own type.
            return new LiteLineSeries();
        }

        public int PointCount
        {
            get { return m_points.Count; }
        }

        /// <summary>
        /// Appends the points after the last one. With invalidateChart the chart is asked to draw again.
        /// </summary>
        public void AddPoints(SeriesPoint[] points, bool invalidateChart)
        {
            if (points == null)
                return;
            lock (m_lockPointsChanged)
            {
                m_points.AddRange(points);
            }
            if (invalidateChart)
                InvalidateData();
        }

        public override void Clear()
        {
            lock (m_lockPointsChanged)
            {
                m_points.Clear();
            }
            InvalidateData();
        }
    }
}
