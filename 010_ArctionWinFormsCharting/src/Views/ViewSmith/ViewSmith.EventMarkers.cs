// Written for this build from its callers (the Smith event markers): a point of the view as a Smith value, through
// the view's axis (none without one: 0, 0); the markers placed at their values.
namespace Arction.WinForms.Charting.Views.ViewSmith
{
    public partial class ViewSmith
    {
        internal void CoordToValue(float x, float y, out double real, out double imaginary, bool useDIP)
        {
            real = 0;
            imaginary = 0;
            if (Axis != null)
                Axis.CoordToValue(x, y, out real, out imaginary, useDIP);
        }

        /// <summary>After the layout changed: each event marker's centre is its value through the axis (pixels), and the
        /// content mask is made again (also while the view has no axis yet).</summary>
        internal void CGC()
        {
            m_bContentMaskDirty = true;
            if (m_Axis != null)
                foreach (EventMarkers.SmithEventMarker marker in m_listEventMarkers)
                    m_Axis.ValueToCoord(marker.m_dReal, marker.m_dImg, out marker.m_pointCenter.X, out marker.m_pointCenter.Y, false);
        }
    }
}
