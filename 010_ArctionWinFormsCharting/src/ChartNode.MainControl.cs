// Written for this build from its callers: a node's owner set to the polar view (the main control's round-view
// drawing sets the polar view as its axes' and series' owner).
namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        internal bool SetOwner(Views.ViewPolar.ViewPolar owner)
        {
            return YEC(owner);
        }
    }
}
