// Written from its callers: the rounding used when a control location is turned into whole pixels (ExtensionsClass.XC).
namespace A
{
    internal enum FC
    {
        /// <summary>Round to the nearest pixel.</summary>
        A
    }
}
