using System;

namespace InstallerUtilities
{
    /// <summary>
    /// Target platform of an installation; flags, so a setup can offer both at once.
    /// </summary>
    [Flags]
    public enum Platforms
    {
        PLATFORM_UNDEFINED = 0,
        PLATFORM_x86 = 1,
        PLATFORM_x64 = 2
    }
}
