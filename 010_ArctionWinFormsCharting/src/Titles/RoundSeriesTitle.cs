// Written for this build from its callers (the round series SeriesBaseRound and the main control's polar and Smith
// title drawing): a round series' title, a bordered and filled title with an offset from its place and a radial
// offset in percents of the radius.
using System.ComponentModel;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Titles
{
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class RoundSeriesTitle : BorderedFilledTitle
    {
        internal PointIntXY m_pointOffset;
        internal int m_iRadialOffsetPercentage;

        public RoundSeriesTitle()
            : base()
        {
        }

        public RoundSeriesTitle(IChartNode owner, ChartElement element)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            base.Construct();
            m_pointOffset = new PointIntXY(this, 0, 0);
        }

        /// <summary>The title reports its changes to the series.</summary>
        internal bool PropagateEvents(SeriesBaseRound series)
        {
            return YEC(series);
        }
    }
}
