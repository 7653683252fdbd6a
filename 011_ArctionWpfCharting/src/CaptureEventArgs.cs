// Written from its callers (the chart's frame capture, when a requested capture is done).
namespace Arction.Wpf.Charting
{
    public class CaptureEventArgs : ChartEventArgs
    {
        public CaptureEventArgs(bool succeeded, string fileName, string message)
        {
            Succeeded = succeeded;
            FileName = fileName;
            Message = message;
        }

        /// <summary>True when the frame was captured.</summary>
        public bool Succeeded { get; private set; }

        /// <summary>The file the frame was written to (null when none).</summary>
        public string FileName { get; private set; }

        /// <summary>Why the capture failed (null when it succeeded).</summary>
        public string Message { get; private set; }
    }
}
