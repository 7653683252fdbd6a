// Written for this build from its callers (the 3D series' hit tests): no file of the tree declares it.
namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>Written from its callers: the rectangle of the 3D view's viewport, handed to the bar series' hit test, which does not read it.</summary>
    public class ViewPortRectangle
    {
    }
}
