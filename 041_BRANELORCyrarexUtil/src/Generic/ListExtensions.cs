using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Util.Generic
{
    public static class ListExtensions
    {
        /// <summary>
        /// Adds several items in one call.
        /// </summary>
        public static void Add<T>(this List<T> list, params T[] items)
        {
            list.AddRange(items);
        }
    }
}
