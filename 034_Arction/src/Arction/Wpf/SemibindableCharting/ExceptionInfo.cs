using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Holds information about exception. Useful when contacting tech support.
    /// </summary>
    public struct ExceptionInfo
    {
        /// <summary>
        /// Info data gathering process successful or not. This is self reporting value that should tell if some important error happened in the end user computer. It should be true normally.
        /// </summary>
        public bool DataGatheringSuccessful;

        /// <summary>
        /// Data gathered from chart message arguments.
        /// </summary>
        public ChartMessageInfo ChartMessageInfo;

        /// <summary>
        /// System environment data.
        /// </summary>
        public SystemInfo SystemInfo;

        /// <summary>
        /// Chart environment data.
        /// </summary>
        public ChartInfo ChartInfo;

        /// <summary>
        /// Returns string representation of the variable.
        /// </summary>
        public override string ToString()
        {
            // Parts are joined with nothing between them, so each part's own ToString must provide
            // its line breaks.
            var s = new StringBuilder(ChartMessageInfo.ToString());
            s.Append(SystemInfo.ToString());
            s.Append(ChartInfo.ToString());

            return s.ToString();
        }
    }

    /// <summary>
    /// Holds information about message from chart. Data is extracted <see cref="ChartMessageArgs"/>.
    /// </summary>
    public struct ChartMessageInfo
    {
        /// <summary>
        /// Severity of the message.
        /// </summary>
        public MessageSeverity MessageSeverity;


        /// <summary>
        /// Type of the message.
        /// </summary>
        public MessageType MessageType;

        /// <summary>
        /// Details of the message.
        /// </summary>
        public string Details;

        /// <summary>
        /// Time stamp of the message.
        /// </summary>
        public DateTime TimeStamp;

        /// <summary>
        /// Chart where message was sent.
        /// </summary>
        public LightningChartUltimate Chart;

        /// <summary>
        /// Source where message was sent.
        /// </summary>
        public object Source;

        /// <summary>
        /// Description of the message.
        /// </summary>
        public string Description;

        /// <summary>
        /// .NET Stack trace of the message.
        /// </summary>
        public string StackTrace;

        /// <summary>
        /// .NET exception of the message.
        /// </summary>
        public Exception InternalError;

        /// <summary>
        /// Returns string representation of the variable.
        /// </summary>
        public override string ToString()
        {
            // The header starts with a newline so it sits on its own line when appended after
            // other text.
            var s = Environment.NewLine + "ChartErrorEventArgs:";
            // Fields are formatted by ChartTools, so the exact layout is decided there.
            s = ChartTools.LB(s, this);
            return s;
        }
    }

}
