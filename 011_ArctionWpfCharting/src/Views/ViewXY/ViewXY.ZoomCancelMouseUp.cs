// Written from its callers: the zoom cancel of the XY view ends the mouse interaction with this call, which has the
// parameters of the node's change notice.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>Mouse-up after a cancelled zoom: the view's change notice, so the chart is drawn again.</summary>
        internal void OnMouseUp(object sender, object source, uint flags, string param)
        {
            SDC(sender, source, flags, param);
        }
    }
}
