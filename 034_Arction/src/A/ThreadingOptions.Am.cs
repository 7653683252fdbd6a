using System;
using System.Threading.Tasks;
using A;

namespace A
{
	internal static class ThreadingOptions
	{
		internal static ThreadingSettings Current;

		private static bool _multiThreadingEnabled;
		private static ParallelOptions _parallelOptions;

		static ThreadingOptions()
		{
			Current = new ThreadingSettings();
			_parallelOptions = new LimitedParallelOptions();
			// Setting the property also writes Current.MaxDegreeOfParallelism, so Current must be
			// created first.
			MultiThreadingEnabled = true; // after this point the static settings must always be valid
		}

		// update this when adding new settings to struct ThreadingSettings
		internal static bool MultiThreadingEnabled
		{
			get { return _multiThreadingEnabled; }
			// True maps to -1 and false to 1, and -1 is treated by LimitedParallelOptions as no
			// limit.
			set { _multiThreadingEnabled = value; Current.MaxDegreeOfParallelism = value == true ? -1 : 1; }
		}
		internal static ParallelOptions GetParallelOptions
		{
			get { return _parallelOptions; }
		}

		internal static ParallelOptions CreateDefaultParallelOptions()
		{
			return new LimitedParallelOptions();
		}

		internal static ParallelOptions CreateParallelOptions(ParallelOptions options)
		{
			return new LimitedParallelOptions(options);
		}

		// update this when adding new settings to struct ThreadingSettings
		internal struct ThreadingSettings
		{
			public int MaxDegreeOfParallelism;
		}
	}

	internal class LimitedParallelOptions : ParallelOptions
	{
		public LimitedParallelOptions() : base()
		{
			// A non-positive setting keeps the ParallelOptions default instead of applying a
			// limit.
			if (ThreadingOptions.Current.MaxDegreeOfParallelism > 0)
			{
				MaxDegreeOfParallelism = ThreadingOptions.Current.MaxDegreeOfParallelism;
			}
		}

		public LimitedParallelOptions(ParallelOptions prev) : base()
		{
			CancellationToken = prev.CancellationToken;
			TaskScheduler = prev.TaskScheduler;

			if (ThreadingOptions.Current.MaxDegreeOfParallelism > 0)
			{
				// The tighter of the two limits wins, for example a setting of 1 and prev of 4
				// gives 1. A prev value of -1 (no limit) keeps the setting.
				MaxDegreeOfParallelism = prev.MaxDegreeOfParallelism > 0
					? Math.Min(ThreadingOptions.Current.MaxDegreeOfParallelism, prev.MaxDegreeOfParallelism)
					: ThreadingOptions.Current.MaxDegreeOfParallelism;
			}
			else
			{
				MaxDegreeOfParallelism = prev.MaxDegreeOfParallelism;
			}
		}
	}
}
