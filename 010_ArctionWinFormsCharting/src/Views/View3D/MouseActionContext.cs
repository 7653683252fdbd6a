// Written for this build from its callers (the 3D view's mouse move pass hands it to the item under the mouse, which
// does not read it): no file of the tree declares it.
namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>Written from its callers: the context of a mouse move handed to a 3D item.</summary>
    public class MouseActionContext
    {
    }
}
