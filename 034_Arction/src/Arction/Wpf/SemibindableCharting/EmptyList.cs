/*
 * Provides one shared, read-only, empty list for each ChartNode element type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Arction.Wpf.BindableCharting
{
    internal static class EmptyList<T> where T : ChartNode
    {
        internal static readonly IList<T> Instance = new ReadOnlyCollection<T>(new ChildObjectCollection<T>());
    }
}
