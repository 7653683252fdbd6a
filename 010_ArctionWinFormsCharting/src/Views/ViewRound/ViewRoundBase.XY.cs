// Written for this build from its caller: the view base's cursor step hands a round view the cursor when no item
// handled the mouse (ViewBase.HandleCursorState); a round view keeps no zoom or pan state of the mouse, so it shows
// the default cursor, as the other views do without such a state. The view's rectangle the polar axis keeps its
// amplitude labels in (AxisPolar), and the cached view draw data the Smith series reads before making its own
// (SeriesBaseSmith.UpdateDrawData; a round view caches none for its series).
using System.Drawing;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    public abstract partial class ViewRoundBase
    {
        /// <summary>The whole view, in pixels from its top left corner.</summary>
        internal RectangleF m_rectView
        {
            get { return new RectangleF(PointF.Empty, ViewSize); }
        }

        internal object CachedViewDataDD
        {
            get { return null; }
        }
    }
}
