// Written from its callers (the XY view's legend mouse handling and drawing, and the XY series' legend entry reset):
// the entry's object, its icon, check box and text rectangles, and the mouse-over test under those callers' names.
using System.Drawing;

namespace Arction.Wpf.Charting.Views
{
    public partial class LegendBoxMouseObject
    {
        internal object ReferencedObject
        {
            get { return m_obj; }
        }

        internal Rectangle LegendBoxRectangleBounds
        {
            get { return m_squareRect; }
            set { m_squareRect = value; }
        }

        internal Rectangle LegendBoxTextBounds
        {
            get { return m_titleRect; }
            set { m_titleRect = value; }
        }

        /// <summary>The entry's check box (025's legend drawing stores the drawn, clipped check box here).</summary>
        internal Rectangle CheckBox
        {
            get { return m_squareRect; }
            set { m_squareRect = value; }
        }

        internal bool IsMouseOverSeriesData(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return OnMouseOver(x, y, legendBox, view);
        }
    }
}
