// Written from its callers: the names the chart's map drawing (011's and 025's LightningChart parts), the XY view, the
// tile layers and the stencil areas give 012's Map and its state. Where a name is another spelling of a field Map
// has, it answers with that field.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using AxisX = Arction.Wpf.Charting.Axes.AxisX;
using AxisY = Arction.Wpf.Charting.Axes.AxisY;
using ViewXYView = Arction.Wpf.Charting.Views.ViewXY.ViewXY;

namespace Arction.Wpf.Charting.Maps
{
    public partial class Map
    {
        #region The owning view

        /// <summary>The owner (the XY view).</summary>
        internal IChartNode A
        {
            get { return owner; }
        }

        internal ViewXYView ZH
        {
            get { return owner as ViewXYView; }
        }

        internal ViewXYView QB
        {
            get { return owner as ViewXYView; }
        }

        internal ViewXYView m_ownerView
        {
            get { return owner as ViewXYView; }
        }

        internal ViewXYView m_zoompanMap
        {
            get { return owner as ViewXYView; }
        }

        #endregion

        #region Axes and layers

        internal AxisX CF
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisX cjkwb
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisX m_xAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisX AJ
        {
            get { return m_axisX; }
        }

        internal AxisY DF
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisY cjkwc
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisY m_yAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisY ZI
        {
            get { return m_axisY; }
        }

        internal MapLayer[] NCB
        {
            get { return m_aLayers; }
            set { m_aLayers = value; }
        }

        internal MapLayer[] cjlom
        {
            get { return m_aLayers; }
            set { m_aLayers = value; }
        }

        internal MapLayer[] m_MapLayers
        {
            get { return m_aLayers; }
            set { m_aLayers = value; }
        }

        internal MapLayer[] m_mapLayers
        {
            get { return m_aLayers; }
            set { m_aLayers = value; }
        }

        internal MapLayer[] BI
        {
            get { return m_aLayers; }
        }

        /// <summary>The tile layers taking part in drawing (their loading tasks add and remove them).</summary>
        internal List<TileLayer> GJ
        {
            get { return m_listActiveTileLayers; }
        }

        #endregion

        #region Mouse-over item

        internal MapItem XCB
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapItem m_mouseOverItem
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapItem m_objectUnderMouse
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        /// <summary>The item the mouse holds (ChartOptions drops it when mouse interaction is turned off).</summary>
        internal MapItem CapturedObject
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        internal MapItem m_MapItemMouseOver
        {
            get { return m_mouseOverMapItem; }
            set { m_mouseOverMapItem = value; }
        }

        /// <summary>Layer of the item under the mouse.</summary>
        internal MapLayer YCB
        {
            get { return m_mouseOverMapLayer; }
            set { m_mouseOverMapLayer = value; }
        }

        /// <summary>The item under the mouse is drawn with its outline (ADB) and fill (ZCB).</summary>
        internal bool ADB;
        internal bool ZCB;

        internal void MouseHasEnteredMapItem(MapItem item, int layerIndex)
        {
            OnMouseOverMapItemEvent(item, layerIndex);
        }

        internal void MouseHasGoneOutSideMapItem(MapItem item, int layerIndex)
        {
            OnMouseOutMapItemEvent(item, layerIndex);
        }

        #endregion

        #region Cities and labels

        internal City[] VCB
        {
            get { return m_aCities; }
            set { m_aCities = value; }
        }

        internal City[] m_arrayVisibleCities
        {
            get { return m_aCities; }
            set { m_aCities = value; }
        }

        /// <summary>Screen points of the cities, one list per population category.</summary>
        internal List<PointFloat>[] UCB
        {
            get { return m_aLabelPoints; }
            set { m_aLabelPoints = value; }
        }

        internal List<PointFloat>[] m_cityPoints
        {
            get { return m_aLabelPoints; }
            set { m_aLabelPoints = value; }
        }

        internal List<PointFloat>[] cjlox
        {
            get { return m_aLabelPoints; }
            set { m_aLabelPoints = value; }
        }

        /// <summary>Item name texts of the frame and their shadows.</summary>
        internal List<BatchTextDrawItem> m_listDrawItemsToDraw;
        internal List<BatchTextDrawItem> m_listShadowsToDraw;

        internal List<BatchTextDrawItem> BDB
        {
            get { return m_listDrawItemsToDraw; }
            set { m_listDrawItemsToDraw = value; }
        }

        internal List<BatchTextDrawItem> cjlpg
        {
            get { return m_listDrawItemsToDraw; }
            set { m_listDrawItemsToDraw = value; }
        }

        internal List<BatchTextDrawItem> CDB
        {
            get { return m_listShadowsToDraw; }
            set { m_listShadowsToDraw = value; }
        }

        internal List<BatchTextDrawItem> cjlph
        {
            get { return m_listShadowsToDraw; }
            set { m_listShadowsToDraw = value; }
        }

        /// <summary>Cities by descending population.</summary>
        internal Comparison<City> KND
        {
            get { return ComparePopulation; }
        }

        internal int SortCitiesLayerTypeUpdate(City first, City second)
        {
            return ComparePopulation(first, second);
        }

        #endregion

        #region Panning, bounds and aspect ratio

        /// <summary>Pan offset of the last mouse move in pixels.</summary>
        internal int FDB
        {
            get { return m_iPanDeltaX; }
        }

        internal int GDB
        {
            get { return m_iPanDeltaY; }
        }

        internal int m_lastDragX
        {
            get { return m_iPanDeltaX; }
        }

        internal int m_lastDragY
        {
            get { return m_iPanDeltaY; }
        }

        internal void ClampXAxesMinMaxToFitProjection(int x, bool updateX, int y, bool updateY)
        {
            UpdatePanDelta(x, updateX, y, updateY);
        }

        internal double LBB
        {
            get { return m_dMinLongitude; }
        }

        internal double OBB
        {
            get { return m_dMaxLatitude; }
        }

        internal static double JND(double ratio, double latitude)
        {
            return AdjustAspectRatioForLatitude(ratio, latitude);
        }

        internal static double scqpq(double ratio, double latitude)
        {
            return AdjustAspectRatioForLatitude(ratio, latitude);
        }

        /// <summary>The map has set the axis ranges itself (a fit); the next aspect correction keeps them.</summary>
        internal bool TCB;

        internal bool cjlow
        {
            get { return TCB; }
            set { TCB = value; }
        }

        /// <summary>Axis ranges of the last prepared frame (X minimum, maximum; Y minimum, maximum).</summary>
        internal double m_dMinXValuePreserved;
        internal double m_dMaxXValuePreserved;
        internal double m_dMinYValuePreserved;
        internal double m_dMaxYValuePreserved;

        internal double OCB
        {
            get { return m_dMinXValuePreserved; }
            set { m_dMinXValuePreserved = value; }
        }

        internal double PCB
        {
            get { return m_dMaxXValuePreserved; }
            set { m_dMaxXValuePreserved = value; }
        }

        internal double QCB
        {
            get { return m_dMinYValuePreserved; }
            set { m_dMinYValuePreserved = value; }
        }

        internal double RCB
        {
            get { return m_dMaxYValuePreserved; }
            set { m_dMaxYValuePreserved = value; }
        }

        /// <summary>The frame is prepared during a zoom or pan (the item coordinates are kept from the last frame).</summary>
        internal bool m_bAxisRangesPreserved;

        internal void PreserveAxisRanges(bool preserve)
        {
            m_bAxisRangesPreserved = preserve;
        }

        internal void LND(bool preserve)
        {
            PreserveAxisRanges(preserve);
        }

        #endregion

        #region Frame state

        /// <summary>Rendering resources of the map (released and made again by the chart).</summary>
        internal int m_iChartRenderTarget = -1;
        internal int m_iTextureIndex = -1;
        internal int m_maxLT = -1;

        internal ref int LCB
        {
            get { return ref m_maxLT; }
        }

        /// <summary>The map's items are to be made again (025's SCB, 011's m_isDirty).</summary>
        internal bool SCB;

        internal bool m_isDirty
        {
            get { return SCB; }
            set { SCB = value; }
        }

        internal bool m_bAxisInversionDirty;
        internal bool m_bBackupValid;
        internal bool m_bChartHasFaultySize;
        internal bool m_bIsDownloading;
        internal bool m_bMapProprtyModified;
        internal bool m_bOpaqueGridTextures;
        internal bool m_bRecreateCoords;
        internal bool m_bRenderLatestDrawDataNoRedraw;

        internal bool m_bForceRefresh
        {
            get { return m_bForceRedraw; }
            set { m_bForceRedraw = value; }
        }

        internal bool m_bForceRedrawOnRefreshView2D
        {
            get { return m_bForceRedraw; }
            set { m_bForceRedraw = value; }
        }

        /// <summary>Draw data the chart keeps for the map between frames.</summary>
        internal MapLayer m_drawCurves;
        internal object m_heatBackup;
        internal object m_heatData;
        internal object m_heatTexture;
        internal object m_cdd_depthMap;
        internal object m_cdd_waterMask;
        internal object m_listRectGrid;
        internal object listBlinkKeys;
        internal object m_releasedDrawDatas;
        internal object m_releaseSync = new object();

        /// <summary>Size of the chart's graph area the map was last prepared for.</summary>
        internal int m_iViewWidth;
        internal int m_iViewHeight;

        internal void SetViewSize(int width, int height)
        {
            m_iViewWidth = width;
            m_iViewHeight = height;
        }

        /// <summary>True when the size differs from the one the map was prepared for; the new size is kept.</summary>
        internal bool CheckChanges(int width, int height)
        {
            bool changed = width != m_iViewWidth || height != m_iViewHeight;
            SetViewSize(width, height);
            return changed;
        }

        /// <summary>Links the map to the view and takes its axes by the map's axis indexes.</summary>
        internal void AttachAssignedItems(ViewXYView view)
        {
            if (view == null)
                return;
            TDC(view);
            if (view.m_listXAxes != null && 0 <= m_iXAxisIndex && m_iXAxisIndex < view.m_listXAxes.Count)
                m_axisX = view.m_listXAxes[m_iXAxisIndex];
            if (view.m_listYAxes != null && 0 <= m_iYAxisIndex && m_iYAxisIndex < view.m_listYAxes.Count)
                m_axisY = view.m_listYAxes[m_iYAxisIndex];
        }

        /// <summary>The layers' coordinates are made again on the next frame.</summary>
        internal void ResetLayers()
        {
            m_bRecreateCoords = true;
            m_bUpdateRequired = true;
        }

        internal void UpdateLayers()
        {
            m_bUpdateRequired = true;
        }

        /// <summary>Drops what the map has cached for drawing.</summary>
        internal void GEC(bool bDisposeResources)
        {
            InvalidateCities();
            m_bUpdateRequired = true;
            m_bForceRedraw = true;
        }

        /// <summary>Removes a map item from the map's layers.</summary>
        internal void RemoveMap(MapItem mapItem)
        {
            if (mapItem == null || m_aLayers == null)
                return;
            foreach (MapLayer layer in m_aLayers)
            {
                if (layer == null || layer.m_aMapItems == null)
                    continue;
                int index = Array.IndexOf(layer.m_aMapItems, mapItem);
                if (index < 0)
                    continue;
                MapItem[] items = new MapItem[layer.m_aMapItems.Length - 1];
                Array.Copy(layer.m_aMapItems, 0, items, 0, index);
                Array.Copy(layer.m_aMapItems, index + 1, items, index, items.Length - index);
                layer.m_aMapItems = items;
                m_bUpdateRequired = true;
            }
        }

        #endregion

        #region Tile layer credits

        /// <summary>
        /// The providers of the visible street and satellite tile layers (Item1, comma-separated); Item2 and Item3
        /// (credit links, one a line) stay empty: the code names none.
        /// </summary>
        internal Tuple<string, string, string> EOD()
        {
            List<string> providers = new List<string>();
            if (m_listTileLayers != null)
            {
                foreach (TileLayer layer in m_listTileLayers)
                {
                    if (layer == null || !layer.m_bVisible)
                        continue;
                    if (layer.m_layerType != TileLayer.LayerType.Street && layer.m_layerType != TileLayer.LayerType.Satellite)
                        continue;
                    string name = layer.m_mapProvider.ToString();
                    if (!providers.Contains(name))
                        providers.Add(name);
                }
            }
            return Tuple.Create(string.Join(", ", providers), "", "");
        }

        internal Tuple<string, string, string> GetProductNamesAndOther()
        {
            return EOD();
        }

        internal Tuple<string, string, string> scqqn()
        {
            return EOD();
        }

        #endregion
    }
}
