// Written from its callers (the main control's polar frame, in 011's and 025's steps): the graph circle and the axes'
// clip circles as the engine's draw data for the stencil, saving and restoring the clip rectangle, the legend layout
// under 011's name, the sector the legend box was clicked on, the view's data cursor, and the frame's other steps.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Views.ViewPolar
{
    /// <summary>What the polar view draws in front of its series.</summary>
    [Flags]
    internal enum PolarViewChartFlags
    {
        None = 0,
        FrontOfSeries = 1
    }

    /// <summary>The polar legend box's layout, measured before the frame is drawn.</summary>
    internal class PerformLayoutPhaseOneResult
    {
        internal global::A.RH Layout;
    }

    public partial class ViewPolar
    {
        /// <summary>
        /// Data cursor of the view (the frame draws it at the mouse while it is visible).
        /// </summary>
        [System.ComponentModel.Description("Data cursor of the view.")]
        [System.ComponentModel.Category("Chart")]
        public Arction.Wpf.Charting.DataCursor.DataCursor DataCursor
        {
            get
            {
                if (m_dataCursor == null)
                    m_dataCursor = new Arction.Wpf.Charting.DataCursor.DataCursor(this);
                return m_dataCursor;
            }
        }

        /// <summary>The series or sector whose legend entry was clicked.</summary>
        internal MouseItemReference m_currentLegendBoxSectorClickHelperClass = new MouseItemReference();

        /// <summary>What the view draws in front of its series.</summary>
        internal PolarViewChartFlags cjkox = PolarViewChartFlags.None;

        private DrawData m_ddGraphRegion;
        private Dictionary<AxisPolar, DrawData[]> m_axisClipCircles = new Dictionary<AxisPolar, DrawData[]>();

        private IRenderingEngine Renderer
        {
            get
            {
                LightningChart chart = F as LightningChart;
                return chart != null ? chart.m_rd : null;
            }
        }

        /// <summary>A disc (or a ring of the given thickness) of the engine's draw data.</summary>
        private static void MakeCircle(IRenderingEngine renderer, Arction.RenderingDefinitions.PointFloat center, double radius, double thickness, ref DrawData drawData)
        {
            Arction.RenderingDefinitions.PointFloat[] border = null;
            RectangleRD bounds = new RectangleRD();
            renderer.MakeCircleSectorDrawData(center, 0, 2 * Math.PI, 0, 0, radius, ColorRD.White, ColorRD.White, thickness, ref border, ref bounds, ref drawData);
        }

        /// <summary>The view's graph circle as draw data (for the stencil of series clipped inside the graph).</summary>
        internal DrawData GetClipInsideGraphRegionDrawData()
        {
            IRenderingEngine renderer = Renderer;
            if (renderer == null)
                return null;
            double radius = Diameter / 2.0;
            MakeCircle(renderer, DrawingCenter, radius, radius, ref m_ddGraphRegion);
            return m_ddGraphRegion;
        }

        /// <summary>Makes each axis' clip circles: its graph circle, its inner circle, and the ring between.</summary>
        internal void jtatr()
        {
            IRenderingEngine renderer = Renderer;
            if (renderer == null || m_listAxesPolar == null)
                return;
            foreach (AxisPolar axis in m_listAxesPolar)
            {
                DrawData[] circles;
                if (!m_axisClipCircles.TryGetValue(axis, out circles))
                {
                    circles = new DrawData[3];
                    m_axisClipCircles[axis] = circles;
                }
                axis.m_clipCircles = circles;
                double radius = axis.IU / 2.0;
                double inner = radius * axis.m_innerCircleRadiusPercentage / 100.0;
                MakeCircle(renderer, axis.DrawCenter, radius, radius, ref circles[0]);
                MakeCircle(renderer, axis.DrawCenter, inner, inner, ref circles[1]);
                MakeCircle(renderer, axis.DrawCenter, radius, radius - inner, ref circles[2]);
            }
        }

        /// <summary>
        /// The axis' clip circle made by jtatr: inside the graph its graph circle (the ring outside the inner circle
        /// when that is clipped too), otherwise its inner circle.
        /// </summary>
        internal DrawData jtatu(AxisPolar axis, bool clipInsideGraph, bool innerCircle)
        {
            if (axis == null || axis.m_clipCircles == null)
                return null;
            if (clipInsideGraph)
                return innerCircle ? axis.m_clipCircles[2] : axis.m_clipCircles[0];
            return axis.m_clipCircles[1];
        }

        /// <summary>The engine's clip rectangle (025's RHE(), 011's jtatv), and setting it back (RHE(rect), jtatw).</summary>
        internal RectangleRD RHE()
        {
            IRenderingEngine renderer = Renderer;
            return renderer != null ? renderer.GetClipRect() : RectangleRD.Empty;
        }

        internal void RHE(RectangleRD clip)
        {
            IRenderingEngine renderer = Renderer;
            if (renderer != null)
                renderer.SetClipRect(clip);
        }

        internal RectangleRD jtatv()
        {
            return RHE();
        }

        internal void jtatw(RectangleRD clip)
        {
            RHE(clip);
        }

        /// <summary>011's names of the view's list check (UHC) and re-layout (AHC).</summary>
        internal bool wojnq()
        {
            return UHC();
        }

        internal void qhtbv()
        {
            AHC();
        }

        /// <summary>The legend box's layout measured with the chart's text measuring (011's name of VFE).</summary>
        internal PerformLayoutPhaseOneResult wojng(object paintState, LightningChart.mvkdn measureText)
        {
            LightningChart.BD from = null;
            if (measureText != null)
            {
                from = (text, font) =>
                {
                    RectangleRD bounds = measureText(text, font);
                    return new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height));
                };
            }
            PerformLayoutPhaseOneResult result = new PerformLayoutPhaseOneResult();
            result.Layout = VFE(1f, from);
            return result;
        }

        /// <summary>Clean-up after the frame (025's WYD, 011's qhtbe).</summary>
        internal void WYD()
        {
            JHC();
        }

        internal void qhtbe()
        {
            JHC();
        }

        // Steps of the frame with nothing for the view to do: frame start (025's NHE, 011's jtatp), after the series
        // (YYD, qhtbh), after the data cursor (THC, jtaug), the items in front of the
        // series (wnaiv).
        internal void NHE()
        {
            // The axes' start angles are set when the axis list or placement changes (HarmonizeAxes) and the angle origin by its property; the frame start has none left to set.
        }

        internal void jtatp()
        {
            NHE();
        }

        internal void YYD()
        {
            // The clip rectangle is already back (RHE) and the markers, annotations and legend follow in the chart's steps, so the view keeps nothing here.
        }

        internal void qhtbh()
        {
            YYD();
        }

        internal void THC()
        {
            // The frame's clean-up is WYD (JHC) after the anti-aliasing is reset; the view records nothing when its content is done.
        }

        internal void jtaug()
        {
            THC();
        }

        internal void wnaiv()
        {
            // Only called when cjkox holds FrontOfSeries, which nothing in this build sets; the axes' grids in front of the series are drawn by their own GridVisibilityOrder.
        }

        // A polar axis' font changed (WpfFont's change notice): the axes are drawn again with it (UpdateStyle), the view
        // is laid out again (ViewBase.InvalidateLayout) and its content mask is made again (CreateBackbuffers).
        internal void UpdateStyle()
        {
            YGC();
        }

        internal void CreateBackbuffers(bool immediate)
        {
            m_bContentMaskDirty = true;
        }
    }
}
