// Written from its callers (the polar view, its legend box and data cursor, and the chart's polar drawing).
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace Arction.Wpf.Charting.SeriesPolar
{
    /// <summary>
    /// Point line series of the polar view.
    /// </summary>
    [Serializable]
    [Description("Point line series for polar chart.")]
    public class PointLineSeriesPolar : SeriesBasePolar
    {
        /// <summary>
        /// The line is drawn from the last point back to the first.
        /// </summary>
        internal bool m_bClosedLine;

        public PointLineSeriesPolar()
        {
            Construct();
        }

        public PointLineSeriesPolar(ViewPolar owner, AxisPolar axisPolar)
            : base(owner, axisPolar)
        {
            Construct();
        }

        /// <summary>
        /// The line is drawn from the last point back to the first.
        /// </summary>
        [DefaultValue(false)]
        [Description("The line is drawn from the last point back to the first.")]
        public bool ClosedLine
        {
            get { return m_bClosedLine; }
            set
            {
                m_bClosedLine = value;
                RefreshGraphics(true);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            // A Freezable copy starts from a new, empty series of the same kind; WPF copies the properties into it.
            return new PointLineSeriesPolar();
        }
    }
}
