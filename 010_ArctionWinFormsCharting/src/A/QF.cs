// Written for this build from its callers: the 3D view's frame box as an item the mouse operations hold
// (View3D.m_frameBoxObject).
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>Holds the 3D view's frame box for the view's mouse handling.</summary>
    internal class QF : MouseItemHandle
    {
        internal QF(IChartNode owner, object frameBox)
            : base(owner, frameBox)
        {
        }
    }
}
