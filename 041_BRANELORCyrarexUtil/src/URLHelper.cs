using System.Diagnostics;

namespace BRANELOR.Cyrarex.Util
{
    public static class URLHelper
    {
        /// <summary>
        /// Opens a web or mailto: link with the system's program for it.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
