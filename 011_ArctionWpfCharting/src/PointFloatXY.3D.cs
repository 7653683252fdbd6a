// Written from its callers (the 3D annotations write the fields directly and then announce the change under these
// names).
namespace Arction.Wpf.Charting
{
    public partial class PointFloatXY
    {
        /// <summary>Announces the values written straight into the fields (one change notice).</summary>
        internal void RaiseChanged()
        {
            SetValues(m_fX, m_fY);
        }

        internal void OnPanelSizeChanged()
        {
            SetValues(m_fX, m_fY);
        }
    }
}
