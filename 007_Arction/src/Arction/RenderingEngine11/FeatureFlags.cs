/*
 * A flag set whose single Enabled bit can be combined and tested with bitwise operators.
 */
using System;

namespace Arction.RenderingEngine11
{
    [Flags]
    internal enum FeatureFlags
    {
        None = 0x0,
        Enabled = 0x1,
    }
}
