// Written for this build from its callers (the 3D view overrides these and calls them here): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public abstract partial class View3DBase
    {
        /// <summary>Invalidates the view's axes; the 3D view overrides it with its six axes.</summary>
        internal virtual void m_resetAxisScales()
        {
        }

        /// <summary>A mouse press starts an operation; the 3D view keeps its left-button action for the press.</summary>
        internal virtual void BeginMouseOperation()
        {
        }
    }
}
