// Written for this build from its callers (View3DBase's legacy orthographic zoom scales the rectangles' sizes): the
// size changed, so the rectangle's draw data is made again (m_bNeedRecreateDrawData).
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class Rectangle3D
    {
        internal bool m_bSizeDirty
        {
            get { return m_bNeedRecreateDrawData; }
            set { m_bNeedRecreateDrawData = value; }
        }
    }
}
