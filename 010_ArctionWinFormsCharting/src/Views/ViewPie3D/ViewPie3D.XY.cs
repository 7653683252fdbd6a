// Written for this build from its caller (PieSlice.SetValue, 004): a slice's value changed, so every slice's share of
// the total changes too.
namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class ViewPie3D
    {
        /// <summary>A slice's value changed: every slice's share and mesh are made again.</summary>
        internal void UpdateAllSegments()
        {
            if (m_listPieItems == null)
                return;
            foreach (PieSlice slice in m_listPieItems)
            {
                slice.FW = true;
            }
        }
    }
}
