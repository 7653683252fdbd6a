// Written from its callers (the main control's axis nib, mini scale and map label drawing): the size as doubles under
// the names that code reads it by, over the two floats the size keeps.
namespace Arction.Wpf.Charting
{
    public partial class SizeFloatXY
    {
        internal double m_dWidth { get { return m_fWidth; } set { m_fWidth = (float)value; } }
        internal double m_dHeight { get { return m_fHeight; } set { m_fHeight = (float)value; } }
    }
}
