#if WPF_CHART
using Control = System.Windows.FrameworkElement;
#else
using System.Windows.Forms;
#endif

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// What the GDI engine renders for (written for this build from the engine's use; the tree holds no
    /// Arction.RenderingEngineGDI.Core): the control whose size the surface takes, the destination (the live
    /// control, a kept texture or the printer) and the file a finished frame is written to, if any.
    /// </summary>
    internal class GdiContext
    {
        internal Control _Chart;
        internal RenderDestination _Destination;
        internal string _FileName;

        internal GdiContext(Control chart, RenderDestination destination, string fileName)
        {
            _Chart = chart;
            _Destination = destination;
            _FileName = fileName;
        }
    }
}
