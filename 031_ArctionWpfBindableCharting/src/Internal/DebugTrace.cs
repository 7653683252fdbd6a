/*
 * Tracing helpers for diagnostics; calls to TraceEvent and TraceEventIf are dropped from any
 * calling build that does not define ARCTION_DEBUG. TraceEventIf forwards a message only when its
 * filter name is in the shared DebugFilters set.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Arction.Wpf.BindableCharting.Internal
{
  /// <summary>
  /// Tracing for diagnostics.
  /// </summary>
  internal static class DebugTrace
  {
    private static HashSet<string> debugTypes;
    /// <summary>
    /// The live set is returned, so callers add or remove filter names on it directly; matching is
    /// case-sensitive because the set uses the default string comparer.
    /// </summary>
    public static HashSet<string> DebugFilters
    {
      get
      {
        return debugTypes;
      }
    }

    static DebugTrace()
    {
      debugTypes = new HashSet<string>();
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void TraceEvent(string eventDescription)
    {
      DebugTraceEvent(eventDescription);
    }
    internal static void DebugTraceEvent(string eventDescription)
    {
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void TraceEvent(string eventDescription, params object[] args)
    {
      TraceMessage(eventDescription, args);
    }
    [Conditional("ARCTION_DEBUG")]
    internal static void TraceEventIf(string filter, string eventDescription, params object[] args)
    {
      // A filter absent from the set suppresses the message silently.
      if (debugTypes != null && debugTypes.Contains(filter))
      {
        TraceMessage(eventDescription, args);
      }
    }

    internal static void TraceMessage(string message, params object[] args)
    {
    }

    /// <summary>
    /// Calls survive only in builds that define DEBUG_OUT_ZoomToFit_3D.
    /// </summary>
    [Conditional("DEBUG_OUT_ZoomToFit_3D")]
    internal static void DEBUG_OUT_ZoomToFit_3D(string str)
    {
    }
  }
}
