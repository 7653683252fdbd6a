using System;
using Arction.WinForms.Charting.Views;
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the members that 010's series, views and chart use on the XY series base taken
    /// from 004. Most are the newer build's names of its axes, owners and mouse state; the virtual ones are the
    /// hooks 010's series override.
    /// </summary>
    public abstract partial class SeriesBaseXY
    {
        /// <summary>Change flags the series adds to its change reports.</summary>
        internal static class Flags
        {
            internal const uint NONE = 0;
            internal const uint REFRESH = 1;
            internal const uint DATA_AREAS = 2;
            internal const uint LEGEND_BOX = 4;
        }

        /// <summary>The string table the series' messages come from; it is not part of the source, so each text is null.</summary>
        internal static class Console
        {
            internal const string szOutAssignX = null;
            internal const string szOutAssignY = null;

            internal static string GetResString(string key)
            {
                // The string table is not part of the source.
                return null;
            }
        }

        /// <summary>The X axis of the series.</summary>
        internal AxisX DP
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        /// <summary>The Y axis of the series.</summary>
        internal AxisY EP
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>The axes under the names the series taken from 004 read them by.</summary>
        internal AxisX CB
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY DB
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX axisX
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY axisY
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX AssignedAxisX
        {
            get { return m_axisX; }
        }

        internal AxisY AssignedAxisY
        {
            get { return m_axisY; }
        }

        internal AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }

        internal AxisY AssignedYAxis
        {
            get { return m_axisY; }
        }

        internal AxisX mCachedAxisX
        {
            get { return m_axisX; }
        }

        internal AxisY mCachedAxisY
        {
            get { return m_axisY; }
        }

        internal AxisY m_iGrfYAxis
        {
            get { return m_axisY; }
        }

        internal AxisX m_iGrfXAxis
        {
            get { return m_axisX; }
        }

        /// <summary>The chart the series draws on.</summary>
        internal LightningChartUltimate m_chartOwner
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate B
        {
            get { return m_chart; }
        }

        /// <summary>The view the series belongs to.</summary>
        internal ViewXY m_viewOwner
        {
            get { return m_owner as ViewXY; }
        }

        /// <summary>Clip areas set with SetClipAreas.</summary>
        internal ClipArea[] XJB
        {
            get { return m_ClipAreas; }
            set { m_ClipAreas = value; }
        }

        /// <summary>The mouse state as a number (0 when idle) and whether the series is highlighted by its owner or a call.</summary>
        internal int C
        {
            get { return (int)stateObject; }
        }

        internal bool ZZ
        {
            get { return m_bHighlight || m_bPermanentHighlight; }
        }

        /// <summary>Whether the last drawing used the highlight colors.</summary>
        [NonSerialized]
        internal bool WZ;

        /// <summary>Hit tests of the series' draw data through the chart's engine.</summary>
        internal DrawDataHitTest TH
        {
            get { return new DrawDataHitTest(m_chart); }
        }

        internal class DrawDataHitTest
        {
            private readonly LightningChartUltimate m_chart;

            internal DrawDataHitTest(LightningChartUltimate chart)
            {
                m_chart = chart;
            }

            /// <summary>Whether the point is on the draw data.</summary>
            internal bool P(object drawData, int x, int y)
            {
                return m_chart != null && m_chart.m_rd != null && drawData is Arction.RenderingEngine.DrawData
                    && m_chart.m_rd.IsMouseOverDrawData((Arction.RenderingEngine.DrawData)drawData, x, y);
            }
        }

        internal double TTC(string text)
        {
            return StringToDouble(text);
        }

        internal void ZUC(ViewXY owner)
        {
            OAE(owner);
        }

        /// <summary>Chart and Y axis a series is dragged to: after the drop, the chart and Y axis it belongs to.</summary>
        internal LightningChartUltimate TargetChart { get { return m_chart; } }
        internal AxisY TargetAxisY { get { return m_axisY; } }

        /// <summary>Legend box the series is listed in.</summary>
        internal int m_iLegendBoxIndex;

        internal int LegendBoxIndex
        {
            get { return m_iLegendBoxIndex; }
            set { m_iLegendBoxIndex = value; }
        }

        /// <summary>Highlighting under the mouse, and whether the series is highlighted now.</summary>
        internal MouseOverHighlight m_mouseHighlight = MouseOverHighlight.Simple;
        [NonSerialized]
        internal bool AB;

        /// <summary>Mouse state of a parent object (a series title) and the effect on the series.</summary>
        [NonSerialized]
        internal ObjectMouseState ParentMouseState;

        internal ObjectMouseState m_MouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_objectMouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_MouseStatePrev
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal bool m_bMouseStateChange
        {
            get { return m_bObjectChanged; }
            set { m_bObjectChanged = value; }
        }

        internal bool m_bMouseOver
        {
            get { return m_bMouseIsOver; }
            set { m_bMouseIsOver = value; }
        }

        internal bool m_bIsMouseOver
        {
            get { return m_bMouseIsOver; }
            set { m_bMouseIsOver = value; }
        }

        internal int m_iMouseDownX
        {
            get { return MouseDownX; }
            set { MouseDownX = value; }
        }

        internal int m_iMouseDownY
        {
            get { return MouseDownY; }
            set { MouseDownY = value; }
        }

        internal void SetMouseIsOverGraphSeries(bool over)
        {
            m_bMouseIsOver = over;
        }

        internal bool m_bMouseIsOverGraphSeries
        {
            get { return m_bMouseIsOver; }
        }

        /// <summary>The series' legend box entry (check box A, title C).</summary>
        internal LegendBoxMouseObject XV
        {
            get
            {
                if (m_legendItem == null)
                    m_legendItem = new LegendBoxMouseObject(this);
                return m_legendItem;
            }
        }

        /// <summary>Whether the view scrolls while the series is dragged to another chart.</summary>
        [NonSerialized]
        internal bool m_bAutoScrollingViewPortDuringDragDrop = true;

        internal void SetAutoScrollingViewPortDuringDragDropToOtherChart(bool enabled)
        {
            m_bAutoScrollingViewPortDuringDragDrop = enabled;
        }

        /// <summary>Moves the series to the view (drag and drop to another chart).</summary>
        internal void SetTargetViewXY(ViewXY view)
        {
            if (view != null)
                YEC(view);
        }

        /// <summary>After the series moved to another view its draw data is made again.</summary>
        internal virtual void Internal_OnOwnerViewChanged()
        {
            InvalidateCache();
        }

        /// <summary>Index of the point of the line whose X is nearest to the value (points in X order); -1 without points.</summary>
        internal static int WAE(global::A.KI line, double x, int count)
        {
            if (line == null || count <= 0)
                return -1;
            int low = 0;
            int high = count - 1;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (line.DHC(mid) < x)
                    low = mid + 1;
                else
                    high = mid;
            }
            if (low > 0 && Math.Abs(line.DHC(low - 1) - x) <= Math.Abs(line.DHC(low) - x))
                return low - 1;
            return low;
        }

        /// <summary>
        /// The title text for the legend box; false when the series is not listed. The builds' series override it
        /// under three names (VGC, GetLegendText, DRB); each calls the next.
        /// </summary>
        internal virtual bool VGC(out string title)
        {
            return GetLegendText(out title);
        }

        internal virtual bool GetLegendText(out string title)
        {
            return DRB(out title);
        }

        internal virtual bool DRB(out string title)
        {
            GetToolTipText(out title);
            return m_bShowInLegendBox;
        }

        internal bool GetTitle(out string title)
        {
            return VGC(out title);
        }

        internal virtual bool GetLegendBoxEntrySettings(out string title)
        {
            return VGC(out title);
        }

        /// <summary>The color of the series in the legend box (overridden as WGC, GetLegendTextColor, QQB).</summary>
        internal virtual Color WGC()
        {
            return GetLegendTextColor();
        }

        internal virtual Color GetLegendTextColor()
        {
            return QQB();
        }

        internal virtual Color QQB()
        {
            return GetSeriesColor();
        }

        /// <summary>Resets the series' statistics and cached drawing; the series override it.</summary>
        internal virtual void CQB()
        {
            // SeriesBaseXY keeps no statistics or cached primitives; the series that keep them reset them in their overrides.
        }

        /// <summary>The view switches the series to a linear chart and back; the base series keeps its state.</summary>
        internal virtual void OnAboutToBeSetToLinearChart()
        {
            // The base series has no type-dependent state to put aside (the area series' overrides call this).
        }

        internal virtual void OnBackToOriginalSeriesType()
        {
            // The base series has no type-dependent state to restore.
        }

        internal Color GetColor()
        {
            return WGC();
        }

        internal virtual Color GetLegendBoxEntryTextColor()
        {
            return WGC();
        }

        /// <summary>The axes under the names the chart's drawing reads them by.</summary>
        internal AxisX DP_X
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY DP_Y
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX XAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY YAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>Whether the series' axes are the axes of the view at its assigned indices.</summary>
        internal bool PAE(ViewXY view)
        {
            if (view == null || view.m_listXAxes == null || view.m_listYAxes == null)
                return false;
            if (m_iAssignXAxisIndex < 0 || m_iAssignXAxisIndex >= view.m_listXAxes.Count)
                return false;
            if (m_iAssignYAxisIndex < 0 || m_iAssignYAxisIndex >= view.m_listYAxes.Count)
                return false;
            return ReferenceEquals(m_axisX, view.m_listXAxes[m_iAssignXAxisIndex])
                && ReferenceEquals(m_axisY, view.m_listYAxes[m_iAssignYAxisIndex]);
        }

        internal bool AxisAssigned(ViewXY view)
        {
            return PAE(view);
        }

        internal bool IsAxisBindingValid(ViewXY view)
        {
            return PAE(view);
        }

        /// <summary>Binds the axes of the view at the assigned indices; an index out of range leaves the axis unbound.</summary>
        internal void AssignAxes(ViewXY view)
        {
            if (view == null)
                return;
            if (view.m_listXAxes != null)
                m_axisX = (m_iAssignXAxisIndex >= 0 && m_iAssignXAxisIndex < view.m_listXAxes.Count) ? view.m_listXAxes[m_iAssignXAxisIndex] : null;
            if (view.m_listYAxes != null)
                m_axisY = (m_iAssignYAxisIndex >= 0 && m_iAssignYAxisIndex < view.m_listYAxes.Count) ? view.m_listYAxes[m_iAssignYAxisIndex] : null;
        }

        internal void UpdateAxisBinding(ViewXY view)
        {
            AssignAxes(view);
        }

        /// <summary>Setting the parent; a series given its view also binds the view's axes at its indices.</summary>
        internal override bool YEC(global::A.JE parent)
        {
            bool changed = base.YEC(parent);
            ViewXY view = parent as ViewXY;
            if (view != null && !PAE(view))
            {
                AssignAxes(view);
                changed = true;
            }
            return changed;
        }

        /// <summary>Whether the point is in the graph area of the X axis.</summary>
        internal static bool SAE(int x, int y, AxisX axisX)
        {
            if (axisX == null)
                return false;
            return axisX.MYB.IsEmpty || axisX.MYB.Contains(x, y);
        }

        /// <summary>Raises BeforeSeriesRendering; skip tells whether a handler cancelled the drawing.</summary>
        internal void TAE(ref bool skip)
        {
            RaiseBeforeSeriesRendering(ref skip);
        }

        /// <summary>A CSV number.</summary>
        internal double UAE(string text)
        {
            return StringToDouble(text);
        }

        /// <summary>Sets the view the series belongs to and takes its axes' indices from it.</summary>
        internal void OAE(ViewXY owner)
        {
            YEC(owner);
            if (owner != null)
                UpdateAssignedAxisIndices(owner);
        }

        /// <summary>Binds the axes by their indices when the series has none yet.</summary>
        internal void SetDefaultsForUninitializedFields(ViewXY view)
        {
            if (view == null)
                return;
            if (m_axisX == null && view.m_listXAxes != null && 0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < view.m_listXAxes.Count)
                m_axisX = view.m_listXAxes[m_iAssignXAxisIndex];
            if (m_axisY == null && view.m_listYAxes != null && 0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < view.m_listYAxes.Count)
                m_axisY = view.m_listYAxes[m_iAssignYAxisIndex];
        }

        internal void InvalidateCachedReferences(bool all)
        {
            InvalidateCache();
        }

        /// <summary>Reports that the series is to be drawn again.</summary>
        internal void SetDirty(bool dataAreas)
        {
            ChildPropertyChanged(this, this, dataAreas ? Flags.REFRESH | Flags.DATA_AREAS : Flags.REFRESH, "");
        }

        internal void SetDirtyLegend()
        {
            ChildPropertyChanged(this, this, Flags.REFRESH | Flags.LEGEND_BOX, "");
        }

        internal void SetDirtyVisibleSeries(bool dataAreas)
        {
            SetDirty(dataAreas);
        }

        /// <summary>Whether the series' look changed with the mouse (highlighted, NO).</summary>
        internal virtual bool UpdateModelViewCache(ViewXY view)
        {
            return NO;
        }

        /// <summary>Releases the series' draw data; the series override it.</summary>
        internal virtual void QEC(bool recursive = false)
        {
            XGC();
        }

        internal virtual void XGC()
        {
            // SeriesBaseXY holds no draw data of its own; the series free theirs in their overrides.
        }

        internal virtual void RQB()
        {
            XGC();
        }

        internal virtual void OnChange(bool forced = false)
        {
            SetDirty(true);
        }

        internal virtual void OnDispose()
        {
            XGC();
        }

        internal virtual bool UpdateMouseState()
        {
            // The base series raises no mouse action events of its own (the band raises its in its override).
            return false;
        }

        internal virtual bool BQB(MouseEventArgs e, MouseEventType type, A.FC context, bool optionA, bool optionB)
        {
            return EFC(e, type, A.MB.A, optionA, optionB, false);
        }

        /// <summary>The series' stacking state agrees with the view's (this build keeps no state of its own).</summary>
        internal bool CheckSyncGraphYStackingStateChange(ViewXY view)
        {
            // The series reads the view's Y axes layout each time it is drawn (m_bLimitYToStackSegment with the layout): nothing to fall out of step.
            return true;
        }

        internal void TryChangeSynchronizeGraphYAxisStacking(ViewXY view)
        {
            // Never reached: the series keeps no stacking state apart from the view (CheckSyncGraphYStackingStateChange is always true).
        }
    }
}
