// Written for this build from its callers (the 3D view walks a list that may be missing as an empty one).
using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>An empty list of the item type (read only by its callers).</summary>
    internal static class Enumerable<T>
    {
        internal static readonly List<T> Empty = new List<T>(0);
    }
}
