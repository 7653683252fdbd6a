// Written from its callers (012's constant line): the series' mouse handling under the name that code overrides.
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class SeriesBaseXY
    {
        /// <summary>The mouse handling of the item (hit test, mouse state); true when the series should be drawn again.</summary>
        internal virtual bool OnMouseEvent(System.Windows.Input.MouseEventArgs e, MouseEventType state, MouseOverObjects objsMouseOver, bool bMouseOut, bool bDown)
        {
            return LOB(e, state, default(global::A.HI), bMouseOut, bDown);
        }
    }
}
