namespace A
{
    /// <summary>
    /// The semi-bindable code's table of hidden strings is not part of the source: this holds only the member its
    /// callers use, and it returns null.
    /// </summary>
    internal static class FN
    {
        internal static string C(int id)
        {
            // The table is not in the source.
            return null;
        }
    }

    /// <summary>
    /// The chart's table of hidden strings (this naming of it) is not part of the source: this holds only the
    /// member its callers use, and it returns null.
    /// </summary>
    internal static class LM
    {
        internal static string C(int id)
        {
            // The table is not in the source.
            return null;
        }
    }
}
