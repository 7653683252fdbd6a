using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The map's members under the names the XY view, the chart's map painting and the map's tile layers and
    /// backgrounds use (written for this build from those callers): forwarders to the members of Map.
    /// </summary>
    public partial class Map
    {
        /// <summary>The XY view the map is in.</summary>
        internal ViewXY IT
        {
            get { return m_viewXY; }
        }

        internal AxisX ZY
        {
            get { return m_axisX; }
        }

        internal AxisY AZ
        {
            get { return m_axisY; }
        }

        internal AxisX m_xAxis
        {
            get { return m_axisX; }
        }

        internal AxisY m_yAxis
        {
            get { return m_axisY; }
        }

        internal MapLayer[] GOB
        {
            get { return m_aChartLayers; }
        }

        internal MapLayer[] m_layerInfos
        {
            get { return m_aChartLayers; }
        }

        /// <summary>The map item under the mouse, and its layer.</summary>
        internal MapItem WOB
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapItem m_mapItemMousedNow
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapItem m_mapItemMouseOver
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapLayer XOB
        {
            get { return m_mouseOverLayer; }
            set { m_mouseOverLayer = value; }
        }

        /// <summary>Whether the fill (YOB) and the outline (ZOB) of the item under the mouse are shown.</summary>
        internal bool YOB
        {
            get { return m_bInternalStateA; }
            set { m_bInternalStateA = value; }
        }

        internal bool ZOB
        {
            get { return m_bInternalStateB; }
            set { m_bInternalStateB = value; }
        }

        /// <summary>The texture the combined layers are drawn into (-1 when none).</summary>
        internal ref int EOB
        {
            get { return ref m_iCombinedLayersId; }
        }

        internal List<TileLayer> TOB
        {
            get { return m_listActiveTileLayers; }
        }

        internal List<BatchTextDrawItem> APB
        {
            get { return m_listBatchTexts; }
            set { m_listBatchTexts = value; }
        }

        internal List<BatchTextDrawItem> BPB
        {
            get { return m_listBatchTextsSecondary; }
            set { m_listBatchTextsSecondary = value; }
        }

        internal List<BatchTextDrawItem> m_listBatchTextDrawItems_CityLabels
        {
            get { return m_listBatchTexts; }
            set { m_listBatchTexts = value; }
        }

        internal List<BatchTextDrawItem> m_listBatchTextDrawItems_CityShadows
        {
            get { return m_listBatchTextsSecondary; }
            set { m_listBatchTextsSecondary = value; }
        }

        internal List<PointFloat>[] m_ppCityPoints
        {
            get { return m_aPointLists; }
        }

        /// <summary>The bounds of the map's data: longitude (LOB, MOB) and latitude (NOB, OOB).</summary>
        internal double LOB
        {
            get { return m_dXMin; }
        }

        internal double MOB
        {
            get { return m_dXMax; }
        }

        internal double NOB
        {
            get { return m_dYMin; }
        }

        internal double OOB
        {
            get { return m_dYMax; }
        }

        /// <summary>Set when the map is fitted to its own bounds, so the Y axis is scaled with it.</summary>
        internal bool QOB
        {
            get { return m_bForceYAxisScaling; }
            set { m_bForceYAxisScaling = value; }
        }

        /// <summary>True while the map's render list has to be rebuilt, under the names the view and painting use.</summary>
        internal bool POB
        {
            get { return m_bUpdateRenderList; }
            set { m_bUpdateRenderList = value; }
        }

        internal bool m_bNeedNewRenderBecauseOfAXiUpdate
        {
            get { return m_bUpdateRenderList; }
            set { m_bUpdateRenderList = value; }
        }

        internal bool m_mapAreaDirty
        {
            get { return m_bUpdateRenderList; }
            set { m_bUpdateRenderList = value; }
        }

        internal bool m_bMapChanged
        {
            get { return m_bUpdateRenderList; }
            set { m_bUpdateRenderList = value; }
        }

        internal void QEC(bool disposeMap)
        {
            MarkMapChanged(disposeMap);
        }

        internal void OnMouseEnter(MapItem mapItem, int layer)
        {
            OnMouseOverOnMapItem(mapItem, layer);
        }

        internal void OnMouseLeave(MapItem mapItem, int layer)
        {
            OnMouseOverOffMapItem(mapItem, layer);
        }

        internal void HandleMapItemSelect(MapItem mapItem, int layer)
        {
            OnMouseDownOnMapItem(mapItem, layer);
        }

        internal void OnSeriesPanned(int x, bool updateX, int y, bool updateY)
        {
            UpdateMouseDelta(x, updateX, y, updateY);
        }

        internal void ResetMapCenterPointOnPanStarted(PointInt startPoint)
        {
            StartMouseTracking(startPoint);
        }

        internal static double TDE(double aspectRatio, double latitude)
        {
            return AdjustAspectRatioForLatitude(aspectRatio, latitude);
        }

        internal void ReturnClone(MapItem mapItem)
        {
            ReleaseMapItem(mapItem);
        }

        internal Tuple<string, string, string> GetTileTerms()
        {
            return GetTileSourceInfo();
        }

        /// <summary>The rendering optimization under the names the chart's label drawing compares it with (another
        /// build's names): both Normal and None are no optimization.</summary>
        internal static class DrawOptimization
        {
            internal const RenderingOptimization Normal = RenderingOptimization.None;
            internal const RenderingOptimization None = RenderingOptimization.None;
        }

        /// <summary>The map's mouse handling of another build; the chart's options clear it when the mouse
        /// interaction is turned off (this build handles the map's mouse in its layers).</summary>
        internal object m_mouseHandlingLogic;

        /// <summary>Whether the map's render list is to be made again (its layers or view box changed).</summary>
        internal bool UpdateModelViewCache(Arction.WinForms.Charting.Views.ViewXY.ViewXY view)
        {
            return m_bMapChanged;
        }
    }
}
