namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the exception texts the event markers report. The string table is not part of
    /// the source, so each text is null.
    /// </summary>
    internal static class ExceptionTexts
    {
        internal static string MethodNotImplemented
        {
            get { return null; }
        }

        internal static string InvalidValue
        {
            get { return null; }
        }
    }
}
