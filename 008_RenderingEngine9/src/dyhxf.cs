using System.Diagnostics;

/// <summary>
/// Debug breakers.
/// </summary>
internal static class dyhxf
{
    /// <summary>
    /// Debug break.
    /// </summary>
    /// <param name="message">The message.</param>
    [Conditional("DEBUG")]
    public static void thgcb(string message = null)
    {
        // Calls exist only in DEBUG builds. Each call stops in the debugger at this point.
        System.Diagnostics.Debugger.Break();
    }

    [Conditional("ARCTION_DEBUG")]
    public static void thgcc(string message = null)
    {
    }
}
