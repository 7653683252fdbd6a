// Written for this build from its callers (the 3D and 3D pie legend boxes, which override these steps).
namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase
    {
    }
}
