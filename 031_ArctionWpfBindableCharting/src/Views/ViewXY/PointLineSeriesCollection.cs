using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the point-line series of an XY
    /// view (ViewXY.PointLineSeries). A series put in it is placed in the view: the view owns it, and its chart and
    /// the axes its indices choose are resolved (SeriesBaseXY.F, H, MB, NB); each change asks the chart for a frame.
    /// </summary>
    public class PointLineSeriesCollection : Collection<SeriesXY.PointLineSeries>
    {
        internal ViewXY m_view;

        /// <summary>
        /// Gives the collection to view (ViewXY.PointLineSeries's setter): the series already in it are placed there.
        /// </summary>
        internal void SetView(ViewXY view)
        {
            m_view = view;
            foreach (SeriesXY.PointLineSeries series in this)
                Place(series);
            Changed();
        }

        public void AddRange(IEnumerable<SeriesXY.PointLineSeries> series)
        {
            foreach (SeriesXY.PointLineSeries item in series)
                Add(item);
        }

        public void ForEach(Action<SeriesXY.PointLineSeries> action)
        {
            foreach (SeriesXY.PointLineSeries series in this)
                action(series);
        }

        protected override void InsertItem(int index, SeriesXY.PointLineSeries item)
        {
            base.InsertItem(index, item);
            Place(item);
            Changed();
        }

        protected override void SetItem(int index, SeriesXY.PointLineSeries item)
        {
            base.SetItem(index, item);
            Place(item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        private void Place(SeriesXY.PointLineSeries series)
        {
            if (m_view == null || series == null)
                return;
            series.m_owner = m_view;
            series.YDC(m_view);
        }

        private void Changed()
        {
            if (m_view != null && m_view.m_chart != null)
                m_view.m_chart.SetAllDataChangedToTrue();
        }
    }
}
