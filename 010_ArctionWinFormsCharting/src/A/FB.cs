using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// An empty list of T that loops use in place of a list that is null, written for this build from its uses
    /// (`list ?? FB&lt;T&gt;.A`). Nothing adds to it.
    /// </summary>
    internal static class FB<T>
    {
        internal static readonly List<T> A = new List<T>();
    }
}
