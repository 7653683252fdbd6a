// Written for this build from its callers (the 3D bar series builds its titles with their use and releases them).
namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle3DBase
    {
        /// <summary>Releases what the title holds for drawing; its text is drawn from the series' draw data, so the title
        /// itself holds nothing.</summary>
        internal void ReleaseResources()
        {
        }
    }
}
