// Written from its callers (the chart's touch pan, LightningChartUltimate.59): the pan by fingers as an emulated mouse.
// The press starts the pan as a mouse press does (KHC keeps the start ranges). The view has no step that pans by a
// mouse move (LHC, the pan by a world delta, has no caller in the source), so a move changes nothing.
namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D
    {
        internal void HandleMouseDown3D(int x, int y, MouseButtonAction3D action)
        {
            KHC(x, y, action);
        }

        internal void HandleMouseMove3D(int x, int y)
        {
        }
    }
}
