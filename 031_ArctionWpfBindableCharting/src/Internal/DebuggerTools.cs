/*
 * Debugger hooks whose calls are dropped unless the named symbol is defined: PopupDebugBreak
 * breaks into the debugger under DEBUG, and LogDebugBreak is kept only under ARCTION_DEBUG.
 */
using System.Diagnostics;

namespace Arction.Wpf.BindableCharting.Internal
{
  /// <summary>
  /// Debugging tools.
  /// </summary>
  internal static class DebuggerTools
  {
    #region Debugger triggers

    [Conditional("DEBUG")]
    public static void PopupDebugBreak(string messageToDeveloper = null)
    {
      if (string.IsNullOrEmpty(messageToDeveloper))
        Debugger.Break();
      else
        Debugger.Break();
    }

    [Conditional("ARCTION_DEBUG")]
    public static void LogDebugBreak(string at = null)
    {
    }

    #endregion
  }
}
