using System;

/// <summary>
/// Array helper functions.
/// </summary>
internal static class ArrayHelper
{
    /// <summary>
    /// Returns first element or default value if failed
    /// default(T) is null for reference types
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <param name="source">Array</param>
    /// <returns>First element or default value</returns>
    internal static T FirstOrDefault<T>(T[] source)
    {
        // A null array throws, unlike an empty one, which yields default(T).
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        if (source.Length != 0)
        {
            return source[0];
        }
        else
        {
            // This is null for reference types and zero for numeric types, so it cannot be told
            // apart from a real first element of that value.
            return default(T);
        }
    }
}
