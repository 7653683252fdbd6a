// Written for this build from its caller (the value range palette's step loop): an empty list to loop over in
// place of a null one.
using System.Collections.Generic;

namespace ChartInternals
{
    internal static class EmptyCollection<T>
    {
        internal static readonly IList<T> Instance = new T[0];
    }
}
