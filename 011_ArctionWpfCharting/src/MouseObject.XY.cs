// Written from its callers (025's XY view reads the item the mouse acts on under this name).
namespace Arction.Wpf.Charting
{
    public partial class MouseObject
    {
        internal object m_highlightedObject
        {
            get { return Item; }
            set { Item = value; }
        }
    }
}
