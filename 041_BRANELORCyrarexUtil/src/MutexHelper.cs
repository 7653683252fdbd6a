using System;
using System.Threading;

namespace BRANELOR.Cyrarex.Util
{
    public static class MutexHelper
    {
        /// <summary>
        /// Creates a named mutex from any text (for example a log file path): characters a mutex
        /// name cannot hold become '_'. Where the named mutex cannot be had (access denied, or
        /// named mutexes not supported), an unnamed one guards this process at least.
        /// </summary>
        public static Mutex SafeCreateMutex(bool initiallyOwned, string name, bool global)
        {
            string safeName = name == null ? null : name.Replace('\\', '_').Replace('/', '_').Replace(':', '_');
            if (safeName != null && global)
                safeName = @"Global\" + safeName;

            try
            {
                return new Mutex(initiallyOwned, safeName);
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException || e is System.IO.IOException)
            {
                return new Mutex(initiallyOwned);
            }
        }
    }
}
