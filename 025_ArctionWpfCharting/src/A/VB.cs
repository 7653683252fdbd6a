// Written from its callers: the empty list used in place of a missing (null) list.
namespace A
{
    internal static class VB<T>
    {
        internal static readonly System.Collections.Generic.IList<T> A = new T[0];
    }
}
