// Written from its callers (the XY view walks a missing series list as this empty one).
namespace Arction.Wpf.Charting
{
    internal static class Empty<T>
    {
        internal static readonly System.Collections.Generic.IList<T> Instance = new T[0];
    }
}
