// Written for this build from its callers: what the main control's 3D pie frame (LightningChartUltimate.18.cs,
// .59.cs, LightningChartUltimate.cs) reads of the pie view under the other build's names: slice count and sum,
// viewport, material, wheel zoom, the legend frame; the frame steps this build has nothing to do for are plain.
using System.Drawing;
using Arction.WinForms.Charting.Views.View3D;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class ViewPie3D
    {
        internal int m_iSliceCount
        {
            get { return m_listPieItems != null ? m_listPieItems.Count : 0; }
        }

        /// <summary>The sum of the slices' values.</summary>
        internal double m_totalPieSum
        {
            get
            {
                double sum = 0;
                if (m_listPieItems != null)
                    foreach (PieSlice slice in m_listPieItems)
                        sum += slice.m_dValue;
                return sum;
            }
        }

        /// <summary>The properties changed since the slices were laid out.</summary>
        internal PieCustomizations ChangedProperties;

        internal RectangleF m_viewportRectangle;

        internal Material minimalMaterial { get { return LBB; } }

        internal void TVD(double zoomFactor, int direction)
        {
            DoMouseWheelZoomSpecific(zoomFactor, direction);
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        /// <summary>The legend box's frame; this build lays the pie's legend box out with the box itself.</summary>
        internal MarginsDelta CalculatePointForMarginsDelta(float scale, LightningChartUltimate.CC measureText)
        {
            return new MarginsDelta();
        }

        /// <summary>The pie needs no fitting again in this build.</summary>
        internal bool PieForceAutoFit()
        {
            return false;
        }

        internal void DoOnCreateMethod() { }
        internal void CreateLayoutForPieSlices() { }
        internal void CreatePropertiesChecksums(LightningChartUltimate chart) { }
        internal void ApplyPointsForLighting() { }
        internal void CalculateShadowYShift() { }
        internal void CreateBorderLine() { }
        internal void DrawMiscellaneousPie2D() { }
        internal void DrawMiscellaneousPiePost() { }
    }
}
