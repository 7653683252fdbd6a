// Written from its callers (011's 3D axis title and volume drawing read the item the mouse is over under these names).
namespace Arction.Wpf.Charting
{
    public partial class MouseObject
    {
        internal object m_focusObject
        {
            get { return Item; }
        }

        internal object m_mouseOverElement
        {
            get { return Item; }
        }
    }
}
