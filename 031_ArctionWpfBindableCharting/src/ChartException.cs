using System;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): what a chart message is
    /// about.
    /// </summary>
    public enum MessageType
    {
        InvalidAxisIndexForSeries,
        InvalidSegmentForYAxis,
        InvalidPropertySetting,
        InvalidSeriesResolverDataWithSeriesEventMarker,
        SeriesIsNotTrackable,
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): an error of a chart, with what
    /// it is about.
    /// </summary>
    [Serializable]
    public class ChartException : Exception
    {
        [NonSerialized]
        internal LightningChartUltimate m_chart;
        internal MessageType m_type;

        /// <summary>
        /// recoverable tells whether the chart can go on after the error.
        /// </summary>
        internal bool m_bRecoverable;

        public ChartException(LightningChartUltimate chart, MessageType type, string message, bool recoverable)
            : base(message)
        {
            m_chart = chart;
            m_type = type;
            m_bRecoverable = recoverable;
        }

        public MessageType MessageType
        {
            get { return m_type; }
        }
    }
}
