/*
 * Sends debug text to format and message sinks, and xbumb forwards only ids that a caller has
 * added to the shared set exposed by hdshn. Methods marked Conditional are removed, arguments
 * included, from builds without their symbol.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Debug output helpers; filtered output is only for ids contained in cavfx.
/// </summary>
internal static class dyhxd
{
    /// <summary>
    /// Contains id's for <see cref="dyhxd.xbumb"/>.
    /// </summary>
    private static HashSet<string> cavfx;

    static dyhxd()
    {
        cavfx = new HashSet<string>();
    }

    public static HashSet<string> hdshn
    {
        get { return cavfx; }
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void xbuly(string message)
    {
        xbulz(message);
    }

    internal static void xbulz(string message)
    {
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void xbuma(string format, params Object[] args)
    {
        xbumc(format, args);
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void xbumb(string id, string format, params Object[] args)
    {
        // The match is exact and case-sensitive under the default string comparer, so an empty set
        // blocks all filtered output.
        if (cavfx != null && cavfx.Contains(id))
        {
            xbumc(format, args);
        }
    }

    internal static void xbumc(string format, params Object[] args)
    {
    }

    [Conditional("DEBUG_OUT_ZoomToFit_3D")]
    internal static void xbumd(string message)
    {
    }
}
