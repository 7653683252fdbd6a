namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    /// <summary>
    /// Source names of analysis messages that are not tied to a line of the input.
    /// </summary>
    internal static class MessageLocations
    {
        /// <summary>The message concerns the analysis file as a whole.</summary>
        public const string FILE = "File";
    }
}
