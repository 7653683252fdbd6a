using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Util
{
    public static class IEnumerableExt
    {
        /// <summary>
        /// The items as a sequence, e.g. one extension as a list of extensions.
        /// </summary>
        public static IEnumerable<T> AsEnumerable<T>(params T[] items)
        {
            return items;
        }
    }
}
