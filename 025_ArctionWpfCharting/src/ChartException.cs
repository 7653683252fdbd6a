/*
 * Carries chart errors as an exception whose message is a message type or error type, a separator
 * and the details. It also carries an ExceptionInfo that holds the ChartMessageInfo. When the
 * gather flag is set, GatherExceptionInfo works out the chart from the source object and replaces
 * that info with the result from ChartTools. The three-argument form always sets this flag. Chart
 * details are added only when a chart is found.
 */
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart exception class.
    /// </summary>
    [Serializable]
    [Description("Chart exception class.")]
	public class ChartException : Exception
    {
        /// <summary>
        /// Created in every constructor before any gathering, because GatherExceptionInfo passes it
        /// to ChartTools and stores the returned object back here.
        /// </summary>
        private ExceptionInfo m_exceptionInfo;

        //
        //.ctors.. 
        //
		internal ChartException(object source, ChartMessageInfo messageInfo, bool gather)
            : base(messageInfo.MessageType + ChartStrings.MessageSeparator + messageInfo.Details, messageInfo.InternalError)
        {
            // The caller's messageInfo is kept as is; its InternalError has already become the
            // inner exception through the base call.
            m_exceptionInfo = new ExceptionInfo();
            m_exceptionInfo.ChartMessageInfo = messageInfo;

            if (gather)
            {
                // Gather run-time exception info
                GatherExceptionInfo(source);
            }
        }

        /// <summary>
        /// The older form the series and views throw: an error type, its details and the caller's time stamp.
        /// </summary>
        internal ChartException(ErrorType errorType, string details, DateTime timeStamp)
            : base(errorType + ChartStrings.MessageSeparator + details)
        {
            // This form never gathers run-time info. It also leaves MessageType unset on the new
            // ChartMessageInfo, so that property keeps its default, while the exception message is
            // built from errorType.
            m_exceptionInfo = new ExceptionInfo();
            ChartMessageInfo messageInfo = new ChartMessageInfo();
            messageInfo.Details = details;
            messageInfo.TimeStamp = timeStamp;
            m_exceptionInfo.ChartMessageInfo = messageInfo;
        }

        internal ChartException(object source, MessageType messageType, string details, bool gather)
            : base(messageType + ChartStrings.MessageSeparator + details)
        {
            m_exceptionInfo = new ExceptionInfo();

            // Chart message info
            ChartMessageInfo messageInfo = new ChartMessageInfo();
            messageInfo.MessageType = messageType;
            messageInfo.Details = details;
            // Unlike the error-type form, this one takes the time stamp at construction instead of
            // from the caller.
            messageInfo.TimeStamp = DateTime.Now;
            m_exceptionInfo.ChartMessageInfo = messageInfo;

            if (gather)
            {
                // Gather run-time exception info
                GatherExceptionInfo(source);
            }
        }

        /// <summary>
        /// The form the main control throws with no gather flag: run-time info is gathered.
        /// </summary>
        internal ChartException(object source, MessageType messageType, string details)
            : this(source, messageType, details, true)
        {
        }

        #region Exception

        /// <summary>
        /// Exception info properties.
        /// </summary>
        public ExceptionInfo ExceptionInfo
        {
            get
            {
                return (m_exceptionInfo);
            }
            // The internal setter lets library code replace the whole info object after
            // construction.
            internal set
            {
                m_exceptionInfo = value;
            }
        }
        #endregion

        #region Private methods

        private void GatherExceptionInfo(object source)
        {
            ChartTools.GatherDataOptions options;
            LightningChart chart = null;

            // The source decides how much is gathered. A LightningChart is used directly, and a
            // ChartNode supplies its Chart. Anything else, including null, leaves chart null.
            if (source is LightningChart)
            {
                chart = source as LightningChart;
            }
            else if (source is ChartNode)
            {
                chart = (source as ChartNode).Chart;
            }

            // With a chart, both system and chart info are requested; without one, only system
            // info is requested and null is passed as the chart.
            if (chart != null)
            {
                // Get system info
                options = ChartTools.GatherDataOptions.GetSystemInfo | ChartTools.GatherDataOptions.GetChartInfo;
                m_exceptionInfo = ChartTools.GatherRuntimeExceptionInformation(m_exceptionInfo, options, chart);
            }
            else
            {
                // Get only system info
                options = ChartTools.GatherDataOptions.GetSystemInfo;
                m_exceptionInfo = ChartTools.GatherRuntimeExceptionInformation(m_exceptionInfo, options, null);
            }
        }
        #endregion
    }
}
