// Written from its callers (012's line collection passes these to its change notice FQB, which takes uint flags).
namespace Arction.Wpf.Charting
{
    internal static class SeriesInvalidateFlags
    {
        /// <summary>A change of looks: the series is drawn again.</summary>
        internal const uint Cosmetic = 0;

        /// <summary>A change of the data: the series' draw data is built again.</summary>
        internal const uint Data = (uint)InvalidateFlags.UpdateData;
    }
}
