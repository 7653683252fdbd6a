// Written from its callers (011's drawing of polar, XY and 3D titles and sectors reads the item the mouse acts on
// under this name).
namespace Arction.Wpf.Charting
{
    public partial class MouseObject
    {
        internal object axugp
        {
            get { return Item; }
            set { Item = value; }
        }
    }
}
