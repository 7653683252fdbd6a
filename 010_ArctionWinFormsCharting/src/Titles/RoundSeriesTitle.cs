// Written for this build from its callers (the round series and the chart's series title drawing); the title's
// offset from its place is kept as the older build's PolarSeriesTitle keeps it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Titles
{
    /// <summary>
    /// Title of a polar or Smith series.
    /// </summary>
    [Serializable]
    [Description("Round series title.")]
    public class RoundSeriesTitle : BorderedFilledTitle
    {
        /// <summary>Offset of the title in pixels.</summary>
        internal PointIntXY m_pointOffset;

        /// <summary>Offset of the title along the radius, in percent of the radius.</summary>
        internal int m_iRadialOffsetPercentage;

        public RoundSeriesTitle()
            : base()
        {
        }

        public RoundSeriesTitle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>The title of the chart element (the round series).</summary>
        internal RoundSeriesTitle(IChartNode owner, ChartElement element)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            base.Construct();
            m_pointOffset = new PointIntXY(this, 0, 0);
        }
    }
}
