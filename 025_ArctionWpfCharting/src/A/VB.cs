// Written from its callers: an empty list that stands in for a list that is null.
using System.Collections.Generic;

namespace A
{
    internal static class VB<T>
    {
        internal static readonly IList<T> A = new T[0];
    }
}
