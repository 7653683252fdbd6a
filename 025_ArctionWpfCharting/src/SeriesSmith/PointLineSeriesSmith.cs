// Written from its callers (the Smith view and its data cursor).
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.SeriesSmith
{
    /// <summary>
    /// Point line series of the Smith view.
    /// </summary>
    [Serializable]
    [Description("Point line series for Smith chart.")]
    public class PointLineSeriesSmith : SeriesBaseSmith
    {
        public PointLineSeriesSmith()
        {
        }

        public PointLineSeriesSmith(ViewSmith owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The data cursor tracks the series.
        /// </summary>
        [DefaultValue(true)]
        [Description("The data cursor tracks the series.")]
        public bool EnableCursorTracking
        {
            get { return m_bEnableCursorTracking; }
            set { m_bEnableCursorTracking = value; }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new PointLineSeriesSmith();
        }
    }
}
