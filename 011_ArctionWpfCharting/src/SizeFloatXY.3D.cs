// Written from its callers (the 3D annotations resize their box by writing the fields and then announce the change).
namespace Arction.Wpf.Charting
{
    public partial class SizeFloatXY
    {
        /// <summary>Announces the size written straight into the fields (negative sizes become 0).</summary>
        internal void OnPanelSizeChanged()
        {
            SetValues(m_fWidth, m_fHeight);
        }
    }
}
