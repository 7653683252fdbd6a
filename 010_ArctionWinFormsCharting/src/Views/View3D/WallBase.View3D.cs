// Written for this build from its callers (the 3D view frees and reads these in View3D.SeriesListsAndConversions.cs): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class WallBase
    {
        /// <summary>The wall's blended grid data depends on its axes: it is built again when drawn next.</summary>
        internal void FreeBlendData()
        {
            m_bGraphicsDataDirty = true;
        }
    }
}
