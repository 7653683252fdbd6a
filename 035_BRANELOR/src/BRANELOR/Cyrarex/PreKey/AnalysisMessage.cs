namespace BRANELOR.Cyrarex.PreKey
{
    /// <summary>
    /// A message of the analysis: its type, line number (-1 when none), location and text.
    /// </summary>
    internal sealed class AnalysisMessage
    {
        public AnalysisMessage(AnalysisMessageTypes type, int lineNumber, string location, string message)
        {
            Type = type;
            LineNumber = lineNumber;
            Location = location;
            Message = message;
        }

        public AnalysisMessageTypes Type { get; private set; }

        public int LineNumber { get; private set; }

        public string Location { get; private set; }

        public string Message { get; private set; }

        public AnalysisMessageTypes GetMessageType()
        {
            return Type;
        }

        public string GetContent()
        {
            return Message;
        }
    }
}
