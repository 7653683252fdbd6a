// Written from its callers (the chart's touch pan, LightningChartUltimate.WpfImageAndTouch): the pan by fingers as an emulated mouse.
// The press starts the pan as a mouse press does (the pending action, and KHC keeps the start camera and ranges); each
// move pans by the world distance the fingers moved in the plane through the start target, facing the camera (LHC).
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D
    {
        internal void HandleMouseDown3D(int x, int y, MouseButtonAction3D action)
        {
            TXB = action;
            KHC(x, y, action);
        }

        internal void HandleMouseMove3D(int x, int y)
        {
            if (m_camera == null || TXB == MouseButtonAction3D.None)
                return;
            if (PanFromPress(x, y, out UWB))
                InvalidateChart();
        }
    }
}
