/*
 * Keeps one process-wide cap on parallelism, which RestrictedParallelOptions reads each time one
 * is constructed. Setting isMultithreadingAllowed rewrites the cap. Options objects take the cap
 * current at their construction, so options built earlier keep their old limit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal static class RestrictedParallelism
{

	/// <summary>
	/// This static struct field is read by every RestrictedParallelOptions constructor, and the
	/// setter below writes it.
	/// </summary>
	public static RestrictedParallelSettings settings;
	private static bool _mt = false;
	private static ParallelOptions defaultRestrictedParallelOptions;

	public static bool isMultithreadingAllowed
	{
		get
		{
			return _mt;
		}
		set
		{
			_mt = value;
			// A true value stores -1 and a false value stores 1, and RestrictedParallelOptions
			// applies only positive values as a cap.
			settings._maxDegreeOfParallelism = value ? -1 : 1;
		}
	}

	public static ParallelOptions defaultParallelOptions => defaultRestrictedParallelOptions;

	static RestrictedParallelism()
	{
		defaultRestrictedParallelOptions = new RestrictedParallelOptions();
		// Multithreading starts off, so options created after this point get a cap of 1.
		isMultithreadingAllowed = false;
	}

	/// <summary>
	/// Each call builds fresh options from the cap current at that moment.
	/// </summary>
	public static ParallelOptions CreateNewBasedOnDefault() => new RestrictedParallelOptions();

	public static ParallelOptions CreateNewBasedOn(ParallelOptions basedOnOptions) => new RestrictedParallelOptions(basedOnOptions);

	public struct RestrictedParallelSettings
	{
		public int _maxDegreeOfParallelism;
	}
}

internal class RestrictedParallelOptions : ParallelOptions
{
	public RestrictedParallelOptions()
	{
		// Only a positive cap is applied; a value of 1 lets Parallel loops run at most one
		// iteration at a time.
		if(RestrictedParallelism.settings._maxDegreeOfParallelism > 0)
		{
			MaxDegreeOfParallelism = RestrictedParallelism.settings._maxDegreeOfParallelism;
		}
	}

	public RestrictedParallelOptions(ParallelOptions basedOnOptions)
	{
		// The cancellation token and scheduler carry over, so the new options can be used in place
		// of the given ones.
		CancellationToken = basedOnOptions.CancellationToken;
		TaskScheduler = basedOnOptions.TaskScheduler;

		if(RestrictedParallelism.settings._maxDegreeOfParallelism > 0)
		{
			// Takes the smaller of the two limits; a base value of -1 (unbounded) keeps the
			// configured limit.
			MaxDegreeOfParallelism = basedOnOptions.MaxDegreeOfParallelism > 0
				? Math.Min(RestrictedParallelism.settings._maxDegreeOfParallelism, basedOnOptions.MaxDegreeOfParallelism)
				: RestrictedParallelism.settings._maxDegreeOfParallelism;
		}
		else
		{
			// With no positive cap, the given options' own limit is kept unchanged.
			MaxDegreeOfParallelism = basedOnOptions.MaxDegreeOfParallelism;
		}
	}
};
