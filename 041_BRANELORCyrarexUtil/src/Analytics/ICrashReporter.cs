namespace BRANELOR.Analytics
{
    /// <summary>
    /// The program that a crash report describes.
    /// </summary>
    public interface ICrashReporter
    {
        /// <summary>
        /// What the program was doing, written into the report.
        /// </summary>
        string GetApplicationState(bool internalReport);

        /// <summary>
        /// Path of a file to attach to the report (empty for none).
        /// </summary>
        string GetCrashReportAttachment(bool internalReport);
    }
}
