using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The other names under which the chart's parts post a message to the chart (severity, kind, source, details,
    /// stack trace, whether to throw, the exception behind it), written for this build from their calls: files of
    /// several builds call GJC by these names.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The chart's update type (HQC) under the name the licence handler calls it by.</summary>
        private ChartUpdateTypes GetChartUpdateType()
        {
            return HQC();
        }

        internal void AddMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void AddMessageDebug(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void internalOnMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void ReportMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void LogMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void InternalPostMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }
    }
}
