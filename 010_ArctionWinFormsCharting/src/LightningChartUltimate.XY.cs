// Written for this build from its callers in the XY view, its axis layout, the axes and the XY series: the chart's
// members they use under their names (the update pair, the graph area's extent, the view's locks and counters).
using System;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
    public partial class LightningChartUltimate
    {
        /// <summary>The stock series of the list that belong to the X axis x get their points and draw data, each from
        /// the range's start (the per-series step; it takes no zoom or viewport index).</summary>
        private void CalculateStockSeriesPoints(System.Collections.Generic.IList<SeriesXY.StockSeries> list, int viewportMaximumIndex, double zoom, int iLineIndex, Axes.AxisX x, double dMin, double dMax)
        {
            foreach (SeriesXY.StockSeries series in list)
            {
                if (series.DP_X == x || series.DP_X == null)
                    CalculateStockSeriesPoints(series, dMin, dMax, iLineIndex, dMin);
            }
        }

        /// <summary>The lock of the XY view's zoom and pan counters.</summary>
        internal readonly object m_chartDrawOrMouseMutex = new object();
        internal readonly object EventChainSync = new object();
        /// <summary>Zoom and pan operations under way (the XY view raises it while it zooms).</summary>
        internal int m_lockCount;
        /// <summary>Axis fits under way that keep the graph from updating after each axis.</summary>
        internal int GraphUpdateSuspendCounter;
        internal BufferScheduledToRecreationX BufferScheduledToRecreation;
        /// <summary>The layout kept from the last frame; null makes the next frame lay out again.</summary>
        internal object m_renderLayoutCache;
        internal bool m_bWholeViewDirty;
        internal ePerformanceGraphics m_ePerformanceGraphicsActual;
        /// <summary>The internal BeginUpdate / EndUpdate pair.</summary>
        internal void MLC()
        {
            InternalBeginUpdate();
        }

        internal void NLC()
        {
            InternalEndUpdate();
        }

        /// <summary>The graph area is the control's client area; the view's margins are measured inside it.</summary>
        internal int GraphAreaRight
        {
            get { return ClientSize.Width; }
        }

        internal int GraphAreaBottom
        {
            get { return ClientSize.Height; }
        }

        internal int GraphAreaHeight
        {
            get { return ClientSize.Height; }
        }

        internal int m_iMasterGraphGridHeight
        {
            get { return ClientSize.Height; }
        }

        /// <summary>The last mouse position over the chart.</summary>
        internal int axisPixelX
        {
            get { return m_iMouseX; }
        }

        internal int axisPixelY
        {
            get { return m_iMouseY; }
        }

        /// <summary>Device pixels per device independent pixel.</summary>
        internal float RenderScale
        {
            get { return GF; }
        }

        internal Keys GetLastKeyData()
        {
            return GetModifierKeys();
        }

        internal bool IsActiveViewXY(bool ignored)
        {
            return m_chartType == ActiveView.ViewXY;
        }

        /// <summary>True on the thread that owns the control (where the frames are made).</summary>
        internal bool CheckIfRenderThread(bool ignored)
        {
            return !InvokeRequired;
        }

        internal void ForceRecalculationOfAxisLayout(bool ignored)
        {
            m_renderLayoutCache = null;
            if (m_viewXY != null)
                m_viewXY.SetDirtyAxes(false);
        }

        /// <summary>The XY view's text items are made again with the next frame (its label caches).</summary>
        internal void ClearLabelCache(bool ignored)
        {
            m_renderLayoutCache = null;
            if (m_viewXY != null)
                m_viewXY.ClearLabelCaches();
        }

        /// <summary>The data extremes changed: the next frame lays the view out again.</summary>
        internal void OnExtremesChanged()
        {
            m_bWholeViewDirty = true;
        }

        internal void Warning(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool forceThrow, Exception internalError)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        /// <summary>An error of a series under the older error types (its one caller, the area series, reports a failed
        /// memory allocation): reported as a memory allocation error of the chart.</summary>
#pragma warning disable 618
        internal void ReportError(ErrorType type, object source, string details, string stackTrace, bool forceThrow)
#pragma warning restore 618
        {
            GJC(MessageSeverity.Error, MessageType.MemoryAllocationError, source, details, stackTrace, forceThrow, null);
        }

        /// <summary>A placed title's background (its fill within the outer rectangle), passed to the chart's
        /// background drawing (the engine path and the GDI path).</summary>
        internal void DrawPartOfSeriesBackGround(System.Drawing.RectangleF rect, PointFloat anchor, Fill fill, bool clip, System.Drawing.Rectangle outer,
            double angle, BorderType borderStyle, float borderWidth, System.Drawing.Color borderColor1, System.Drawing.Color borderColor2, bool gdi)
        {
            FWC(rect, anchor, fill, clip, outer, angle, borderStyle, borderWidth, borderColor1, borderColor2, gdi);
        }

        internal void DrawPartOfSeriesBackGroundGdi(System.Drawing.RectangleF rect, PointFloat anchor, Fill fill, bool clip, System.Drawing.Rectangle outer,
            double angle, BorderType borderStyle, float borderWidth, System.Drawing.Color borderColor1, System.Drawing.Color borderColor2)
        {
            WBD(rect, anchor, fill, clip, outer, angle, borderStyle, borderWidth, borderColor1, borderColor2);
        }

        /// <summary>The GDI path's renderer of the placed titles: the chart's engine (the same text batch drawing).</summary>
        internal Arction.RenderingEngine.IRenderingEngine m_gdiRenderData
        {
            get { return m_rd; }
        }

        internal bool InvokeSafely(Delegate handler, object[] arguments)
        {
            return QNC(handler, arguments);
        }

        /// <summary>The Direct3D 9 device resources of the persistent layers: none in this build (Direct3D9Init.cs).</summary>
        internal Direct3D9Init m_dxResources
        {
            get { return null; }
        }

        /// <summary>A persistent layer's series drawing (its RenderSeries): the engine draws into the layer's texture
        /// (WXC), the series of the layer's X axis are made ready and drawn over its whole range as the frame draws
        /// them, then the engine is switched back (ZXC) and the chart draws again, showing the layer.</summary>
        internal void DEngine_PreparePresent_DoForAllViews(PersistentSeriesRenderingLayerBase layer)
        {
            WXC(layer);
        }

        internal void PrepareDataForMainGraphDrawing_PreCalculate(System.Collections.Generic.List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> series, Arction.WinForms.Charting.Axes.AxisX axisX)
        {
            if (m_rd == null || axisX == null || series == null || series.Count == 0)
                return;
            UpdateLineSeriesData(series, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum, true);
            DrawPointLineSeries(series, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, false, 0);
        }

        internal void DEngine_Present_DoForAllViews(PersistentSeriesRenderingLayerBase layer)
        {
            ZXC(layer);
            Invalidate();
        }

        internal void RecreateTextures()
        {
            m_renderLayoutCache = null;
            Invalidate();
        }

        /// <summary>The space the legend boxes take before and after each Y axis segment; the XY view's axis
        /// layout subtracts it when it sizes the segments.</summary>
        internal LayoutManagementXY LayoutManagement_XY
        {
            get { return new LayoutManagementXY(m_viewXY, AK); }
        }

        internal class LayoutManagementXY
        {
            internal float[] m_floatArray_Y_GapSizeBeforePanel;
            internal float[] m_floatArray_Y_GapSizeAfterPanel;

            /// <summary>The spaces the legend auto spacing found above (JB) and below (KB) each segment; none where it
            /// found none.</summary>
            internal LayoutManagementXY(ViewXY view, LegendBoxAutoSpacing spacing)
            {
                int count = view != null && view.m_axisLayout != null && view.m_axisLayout.m_listYAxisSegments != null
                    ? view.m_axisLayout.m_listYAxisSegments.Count : 0;
                m_floatArray_Y_GapSizeBeforePanel = new float[Math.Max(1, count)];
                m_floatArray_Y_GapSizeAfterPanel = new float[Math.Max(1, count)];
                if (spacing != null && spacing.JB != null && spacing.KB != null)
                {
                    Array.Copy(spacing.JB, m_floatArray_Y_GapSizeBeforePanel, Math.Min(spacing.JB.Length, m_floatArray_Y_GapSizeBeforePanel.Length));
                    Array.Copy(spacing.KB, m_floatArray_Y_GapSizeAfterPanel, Math.Min(spacing.KB.Length, m_floatArray_Y_GapSizeAfterPanel.Length));
                }
            }
        }
    }

    internal enum ePerformanceGraphics
    {
        Default,
        Quality,
    }
}
