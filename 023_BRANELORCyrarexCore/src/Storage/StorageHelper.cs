namespace BRANELOR.Cyrarex.Core
{
    using System;

    /// <summary>Helpers for walking the storage tree and comparing section and keyword names.</summary>
    public static class StorageHelper
    {
        /// <summary>The nearest ancestor of the storage that is of type T, or null.</summary>
        public static T GetParentOfType<T>(IStorageContent storage) where T : class
        {
            IStorageContainer parent = storage?.Parent;
            while (parent != null)
            {
                var match = parent as T;
                if (match != null) { return match; }
                parent = (parent as IStorageContent)?.Parent;
            }
            return null;
        }

        /// <summary>
        /// Section and keyword names compare without case and without their '$' or '*' marker, so
        /// "$AERODYN", "aerodyn" and "AERODYN" are the same name.
        /// </summary>
        public static bool NamesMatch(string first, string second)
        {
            if (first == null || second == null) { return false; }
            return first.Trim().TrimStart('$', '*').Trim().Equals(second.Trim().TrimStart('$', '*').Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
