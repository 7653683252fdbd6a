// Written for this build from its callers (the 3D view frees and reads these in View3D.SeriesListsAndConversions.cs): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class VolumeModel
    {
        /// <summary>The model is drawn again from its data (the 3D view frees its models' draw data).</summary>
        internal void FreeSeriesDrawData()
        {
            Invalidate();
        }

        internal void FreePreparedDrawData()
        {
            Invalidate();
        }
    }
}
