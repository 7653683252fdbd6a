namespace A
{
    /// <summary>
    /// Where an error goes that has no chart to be reported to (written for this build from its use in
    /// ChartNode.ReportError): the trace listeners.
    /// </summary>
    internal static class RE
    {
        internal static void I(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
