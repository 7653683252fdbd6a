// Written from its callers (the XY and 3D views walk a missing list as this empty one).
namespace Arction.Wpf.Charting
{
    internal static class EmptyArray<T>
    {
        internal static readonly T[] Instance = new T[0];
    }
}
