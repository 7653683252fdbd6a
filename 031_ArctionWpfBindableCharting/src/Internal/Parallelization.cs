/*
 * Controls how many threads parallel loops may use. ParallelizationEnabled writes a global limit
 * into the static Control: 1 for a single thread, or -1 for no limit. Each LimitedParallelOptions
 * reads that limit only when it is constructed, so a later change affects only options created
 * afterwards.
 */
using System.Threading.Tasks;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal static class Parallelization
  {
    internal static ParallelizationControl Control;

    /// <summary>
    /// The default options are built while the limit is still 0, so they keep the -1 default (no
    /// limit), and toggling the switch later does not change them.
    /// </summary>
    static Parallelization()
    {
      Control = new ParallelizationControl();
      ParallelOptions = null;
      ParallelOptions = new LimitedParallelOptions();
      ParallelizationEnabled = true;
    }

    private static bool parallelizationEnabled;
    internal static bool ParallelizationEnabled
    {
      get
      {
        return parallelizationEnabled;
      }
      set
      {
        parallelizationEnabled = value;
        // Disabling stores 1, which makes every LimitedParallelOptions created afterwards run on
        // one thread. Enabling stores -1, which leaves the default or source limit unchanged.
        Control.MaxDegreeOfParallelism = value ? -1 : 1;
      }
    }

    private static ParallelOptions ParallelOptions;
    internal static ParallelOptions DefaultParallelOptions
    {
      get
      {
        return ParallelOptions;
      }
    }

    internal static ParallelOptions CreateNewDefaultParallelOptions()
    {
      return new LimitedParallelOptions();
    }

    internal static ParallelOptions CreateNewDefaultParallelOptions(ParallelOptions source)
    {
      return new LimitedParallelOptions(source);
    }

    /// <summary>
    /// Held in a static field, so assignments through Parallelization.Control change the stored
    /// value itself.
    /// </summary>
    internal struct ParallelizationControl
    {
      public int MaxDegreeOfParallelism;
    }
  }

  /// <summary>
  /// Useful for debugging engine-side concurrency bugs: one can limit global concurrency to one thread by setting Parallelization.ParallelizationEnabled to false.
  /// </summary>
  internal class LimitedParallelOptions : ParallelOptions
  {
    public LimitedParallelOptions()
    {
      // Only a positive global limit is applied; otherwise the inherited default of -1 (no limit)
      // remains.
      if (Parallelization.Control.MaxDegreeOfParallelism > 0)
        this.MaxDegreeOfParallelism = Parallelization.Control.MaxDegreeOfParallelism;
    }
    public LimitedParallelOptions(ParallelOptions source)
    {
      // The token and scheduler are carried over so the new options still respect the caller's
      // cancellation and scheduling.
      this.CancellationToken = source.CancellationToken;
      this.TaskScheduler = source.TaskScheduler;

      // The smaller positive limit wins. For example, a global limit of 1 with source 4 gives 1, a
      // global limit of -1 with source 4 gives 4, and a global limit of 2 with source -1 gives 2.
      if (Parallelization.Control.MaxDegreeOfParallelism > 0 && source.MaxDegreeOfParallelism > 0)
        this.MaxDegreeOfParallelism = System.Math.Min(Parallelization.Control.MaxDegreeOfParallelism, source.MaxDegreeOfParallelism);
      else if (Parallelization.Control.MaxDegreeOfParallelism > 0)
        this.MaxDegreeOfParallelism = Parallelization.Control.MaxDegreeOfParallelism;
      else
        this.MaxDegreeOfParallelism = source.MaxDegreeOfParallelism;
   }
  }
}
