/*
 * Sets how many threads the engine's Parallel calls may use. SingleThreaded switches the shared
 * MaxThreads between 1 and -1. Each LimitedParallelOptions reads MaxThreads when it is constructed
 * and applies it only when positive. Field initializers run before the static constructor, so
 * DefaultOptions is built while MaxThreads is still 0 and is never capped. Later SingleThreaded
 * changes reach only options made by CreateOptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Arction.RenderingEngine9
{
    internal static partial class ParallelSettings
    {
        public struct ThreadSettings
        {
            public int MaxThreads;
        }
        public static ThreadSettings Threading = new ThreadSettings();
        private static bool s_singleThreaded;
        public static bool SingleThreaded
        {
            get { return s_singleThreaded; }
            set
            {
                s_singleThreaded = value;
                // -1 means no cap, because the constructors below apply only positive values.
                Threading.MaxThreads = value == true ? 1 : -1;
            }
        }

        private static ParallelOptions s_defaultOptions = new LimitedParallelOptions();

        static ParallelSettings()
        {
            SingleThreaded = false;
        }
        public static ParallelOptions DefaultOptions
        {
            get
            {
                return s_defaultOptions;
            }
        }
        public static ParallelOptions CreateOptions()
        {
            return new LimitedParallelOptions();
        }
        public static ParallelOptions CreateOptions(ParallelOptions options)
        {
            return new LimitedParallelOptions(options);
        }
    }
    class LimitedParallelOptions : ParallelOptions
    {
        public LimitedParallelOptions()
            : base()
        {
            if (0 < ParallelSettings.Threading.MaxThreads)
            {
                this.MaxDegreeOfParallelism = ParallelSettings.Threading.MaxThreads;
            }
        }
        /// <summary>
        /// Carries over the caller's token and scheduler. When a cap is set, the smaller positive
        /// value wins: cap 1 with a caller limit of 4 gives 1, and a caller limit of -1 takes the
        /// cap. Without a cap, the caller's own limit is kept.
        /// </summary>
        public LimitedParallelOptions(ParallelOptions options)
        {
            CancellationToken = options.CancellationToken;
            TaskScheduler = options.TaskScheduler;
            if (0 < ParallelSettings.Threading.MaxThreads)
            {
                MaxDegreeOfParallelism = 0 < options.MaxDegreeOfParallelism
                    ? Math.Min(ParallelSettings.Threading.MaxThreads, options.MaxDegreeOfParallelism)
                    : ParallelSettings.Threading.MaxThreads;
            }
            else
            {
                MaxDegreeOfParallelism = options.MaxDegreeOfParallelism;
            }
        }
    }
}
