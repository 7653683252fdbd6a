// Written for this build from its callers (the 3D point line series' and the chart's messages). The table of
// localized message texts is not part of the source: GetStringByID returns null.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Localized message texts by identifier (the table is not part of the source).
    /// </summary>
    internal static class Localizer
    {
        /// <summary>Identifiers of the message texts.</summary>
        internal enum ID
        {
            PointsLineSeriesPointTypeMismatch,
            CompactPtLineSeriesIndividualPointColors,
        }

        /// <summary>The text of the identifier: null (the table is not part of the source).</summary>
        internal static string GetStringByID(ID id)
        {
            // The table of message texts is not part of the source.
            return null;
        }
    }
}
