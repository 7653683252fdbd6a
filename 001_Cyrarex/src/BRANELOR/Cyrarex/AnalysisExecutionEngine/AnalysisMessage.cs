namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System.Runtime.Serialization;

    /// <summary>Container for an analysis message</summary>
    [DataContract]
    internal class AnalysisMessage
    {
        /// <summary>The constructor</summary>
        public AnalysisMessage(AnalysisMessageTypes type, int line, string location, string message)
        {
            Type = type;
            // LineNumber and Location only carry meaning for messages that have a source position.
            LineNumber = line;
            Location = location;
            Message = message;
        }

        /// <summary>The message type</summary>
        [DataMember]
        public AnalysisMessageTypes Type { get; private set; }

        /// <summary>The line number (if applicable)</summary>
        [DataMember]
        public int LineNumber { get; private set; }

        /// <summary>The location (if applicable)</summary>
        [DataMember]
        public string Location { get; private set; }

        /// <summary>The message text</summary>
        [DataMember]
        public string Message { get; private set; }
    }
}
