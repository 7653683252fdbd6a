// Written from its callers (012's stencil area, which builds a stencil from the map's layers and its own polygons, and
// 012's map): the view's map items per layer, its conversion of value points to screen points, and its zoom to fit,
// under the names those callers use.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>The map items of each map layer, as kept during drawing (m_mapItems).</summary>
        internal MapItem[][] LFB
        {
            get { return m_mapItems; }
        }

        /// <summary>The map's fit: the view zooms to fit (ZoomToFit; the WinForms chart's map calls that here).</summary>
        internal void FitView()
        {
            ZoomToFit();
        }

    }
}
