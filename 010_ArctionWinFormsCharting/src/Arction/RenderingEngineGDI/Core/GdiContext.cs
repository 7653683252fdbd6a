using System.Drawing;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// What the GDI engine renders for (written for this build from the engine's use; the tree holds no
    /// Arction.RenderingEngineGDI.Core): the chart, the destination (the live control, a kept texture or the
    /// printer), the file a finished frame is written to, if any, and the surface size a chart that is no WinForms
    /// control (the WPF chart) gives through the engine's ResetDevice.
    /// </summary>
    internal class GdiContext
    {
        internal object _Chart;
        internal RenderDestination _Destination;
        internal string _FileName;
        internal Size _Size;

        internal GdiContext(object chart, RenderDestination destination, string fileName)
        {
            _Chart = chart;
            _Destination = destination;
            _FileName = fileName;
        }
    }
}
