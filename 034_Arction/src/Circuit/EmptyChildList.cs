/*
 * Supplies one shared read-only empty list for each node type, so callers can use an empty child
 * list without allocating a new one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Circuit{
    static class EmptyChildList <T> where T:Arction.Wpf.SemibindableCharting.ChartNode{
        /// <summary>
        /// Each type T gets its own instance, and attempts to change it through IList throw
        /// NotSupportedException.
        /// </summary>
        internal static readonly IList<T> Instance=new ReadOnlyCollection<T>(new Arction.Wpf.SemibindableCharting.ChildObjectCollection<T>());
    }
}
