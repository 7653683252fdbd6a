// Written from its callers (012's stencil area, which builds a stencil from the map's layers and its own polygons, and
// 012's map; the map drawing of 011 and 025 and the view's disposing): the view's map items per layer, its conversion
// of value points to screen points, and its zoom to fit, under the names those callers use; also the persistent
// layers under the name 011's theme setting uses.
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

        /// <summary>The map items of each map layer under 011's drawing name (BDC).</summary>
        internal MapItem[][] m_drawStyledMapItems
        {
            get { return BDC; }
            set { BDC = value; }
        }

        /// <summary>The map items of each map layer under 011's map drawing name (BDC).</summary>
        internal MapItem[][] m_mapRegions
        {
            get { return BDC; }
            set { BDC = value; }
        }

        /// <summary>The map lines of each map layer under 011's drawing name (CDC).</summary>
        internal Line[][] m_drawStyledLines
        {
            get { return CDC; }
            set { CDC = value; }
        }

        /// <summary>The persistent series rendering layers under 011's theme setting name (YCC).</summary>
        internal System.Collections.Generic.List<PersistentSeriesRenderingLayerBase> m_listPersistentLayers
        {
            get { return YCC; }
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
