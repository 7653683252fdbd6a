// Written for this build from its callers (the 3D bar series builds its titles with their use and releases them).
namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle3DBase
    {
        /// <summary>Releases what the title holds for drawing: its measured text size, so it is measured again when drawn.</summary>
        internal void ReleaseResources()
        {
            // An empty size makes the title be measured again before it is drawn next.
            ICB = System.Drawing.RectangleF.Empty;
        }
    }
}
