// Written for this build from its callers: a node's owner set to a view (the main control's 3D and round-view
// drawing sets the view as its walls', lights', axes' and series' owner).
namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        internal bool SetOwner(Views.ViewBase owner)
        {
            return YEC(owner);
        }
    }
}
