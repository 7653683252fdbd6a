// Written from its callers (012's stencil area, which builds a stencil from the map's layers and its own polygons, and
// 012's map; the view's disposing): the view's map items per layer, its conversion of value points to screen points,
// its zoom to fit, and the maps and custom layers it disposes, under the names those callers use.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>The map items of each map layer, as kept during drawing (BDC).</summary>
        internal MapItem[][] LFB
        {
            get { return BDC; }
        }

        /// <summary>The map items registered per X axis; removed from the map when the view is disposed.</summary>
        internal System.Collections.Generic.List<System.Collections.Generic.List<MapItem>> m_mapsPerAxis;

        /// <summary>Custom layers of the view, disposed with it.</summary>
        internal System.Collections.Generic.List<System.IDisposable> m_layersCustom;

        /// <summary>The map's fit: the view zooms to fit (ZoomToFit; the WinForms chart's map calls that here).</summary>
        internal void FitView()
        {
            ZoomToFit();
        }

    }
}
