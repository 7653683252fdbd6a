namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// The chart's table of texts (this naming of it) is not part of the source: this holds only the member its
    /// callers use, and it returns null.
    /// </summary>
    internal static class LocalizationManager
    {
        internal static string Get(int id)
        {
            // The table is not in the source.
            return null;
        }
    }
}
