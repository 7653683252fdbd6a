// Written from its callers (View3D walks a missing series list as this empty one).
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    internal static class _EmptyList<T>
    {
        internal static readonly IEnumerable<T> Enumeration = new T[0];
    }
}
