using System;
using System.Text;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// A message of the chart (error, warning, information), passed to ChartMessage handlers and kept in
    /// ChartException.
    /// </summary>
    public struct ChartMessageInfo
    {
        public MessageSeverity MessageSeverity;
        public MessageType MessageType;
        public string Description;
        public string Details;
        public LightningChart Chart;
        public object Source;
        public DateTime TimeStamp;
        public string StackTrace;
        public Exception InternalError;

        /// <summary>
        /// The message as text: time, severity, type, description and details, then the inner error if any.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(' ');
            builder.Append(MessageSeverity).Append(' ').Append(MessageType);
            if (!string.IsNullOrEmpty(Description))
                builder.Append(": ").Append(Description);
            if (!string.IsNullOrEmpty(Details))
                builder.Append(Environment.NewLine).Append(Details);
            if (InternalError != null)
                builder.Append(Environment.NewLine).Append(InternalError);
            builder.Append(Environment.NewLine);
            return builder.ToString();
        }
    }
}
