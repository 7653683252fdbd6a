// Written for this build from its callers (the 3D bar series builds its titles with their use and releases them).
namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle3DBar
    {
        /// <summary>A title of the given owner for the given use (the bar series' own title).</summary>
        internal SeriesTitle3DBar(IChartNode owner, CustomUsage usage) : this(owner)
        {
        }
    }
}
