// Written from its callers (the X axis range step of the main control): object comparison.
namespace Arction.Wpf.Charting
{
    internal static class ObjectUtils
    {
        internal static bool NotEqual(object a, object b)
        {
            return !Equals(a, b);
        }
    }
}
