// Written from its callers (the XY and 3D views walk a missing list as this empty one; typed as a list so that
// `list ?? EmptyArray<T>.Instance` binds).
namespace Arction.Wpf.Charting
{
    internal static class EmptyArray<T>
    {
        internal static readonly System.Collections.Generic.IList<T> Instance = new T[0];
    }
}
