// Written from its callers (the 3D annotations write the fields directly and then announce the change under these
// names).
namespace Arction.Wpf.Charting
{
    public partial class PointDoubleXYZ
    {
        /// <summary>Announces the values written straight into the fields (one change notice).</summary>
        internal void RaiseChanged()
        {
            SetValues(m_dX, m_dY, m_dZ);
        }

        /// <summary>The pie annotation's name for <see cref="RaiseChanged"/>.</summary>
        internal void OnPanelSizeChanged()
        {
            SetValues(m_dX, m_dY, m_dZ);
        }
    }
}
