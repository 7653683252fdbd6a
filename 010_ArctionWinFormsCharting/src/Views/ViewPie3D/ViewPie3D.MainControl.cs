// Written for this build from its callers: what the main control's 3D pie frame (LightningChartUltimate.Bars3DAndPie3D.cs,
// .TouchAndCapture.cs, LightningChartUltimate.cs) reads of the pie view under the other build's names: slice count and sum,
// viewport, material, wheel zoom, the legend frame, the slices' layout and its checksum, the camera for the frame.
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

        /// <summary>
        /// The legend box's frame as the pie legend drawing reads it, from the box's layout (EPD): the box's place
        /// and size, its spacing, its rows and columns, row height, column width and text height, and the icon size;
        /// no rows without a chart.
        /// </summary>
        internal MarginsDelta CalculatePointForMarginsDelta(float scale, LightningChartUltimate.CC measureText)
        {
            MarginsDelta frame = new MarginsDelta();
            A.AE layout = m_legendBox3DPie != null ? EPD(scale, measureText) : null;
            if (layout == null)
                return frame;
            frame.Width = layout.A;
            frame.Height = layout.C;
            frame.Distance = layout.F;
            frame.TopCenter = layout.H;
            frame.Spacing = layout.I;
            frame.IntersectionPointLeft = layout.K;
            frame.IntersectionPointTopCenter = layout.M;
            frame.ItemSizes = layout.O;
            frame.RowCount = layout.J;
            frame.ColumnCount = layout.L;
            frame.SymbolWidth = m_legendBox3DPie.SQ;
            frame.PaddedSymbolWidth = m_legendBox3DPie.TQ;
            return frame;
        }

        /// <summary>The pie needs no fitting again in this build.</summary>
        internal bool PieForceAutoFit()
        {
            // The pie's camera is fitted by its zoom options when the user asks (GetAutoFitRange); a frame never forces it.
            return false;
        }

        /// <summary>A pie view set to the chart sums its slices and has their draw data made again (WPD).</summary>
        internal void DoOnCreateMethod()
        {
            WPD();
        }

        /// <summary>The slices are laid out again: the total, and every slice's share and geometry; the change is taken.</summary>
        internal void CreateLayoutForPieSlices()
        {
            WPD();
            UpdateAllSegments();
            ChangedProperties &= ~PieCustomizations.LayoutingRelatedProperties;
        }

        /// <summary>The layout checksum of the last frame.</summary>
        private int m_layoutChecksum;

        /// <summary>
        /// The pie's viewport (the area inside its margins) and a checksum of what the slices' layout depends on
        /// (viewport, slice count and values, start angle, dimensions); when it changed, the layout is made again on
        /// the next frame (ChangedProperties).
        /// </summary>
        internal void CreatePropertiesChecksums(LightningChartUltimate chart)
        {
            Rectangle margins = new Rectangle(m_iMarginLeft, m_iMarginTop, chart != null ? chart.au - m_iMarginLeft - m_iMarginRight : 0, chart != null ? chart.at - m_iMarginTop - m_iMarginBottom : 0);
            m_viewportRectangle = new RectangleF(margins.X, margins.Y, System.Math.Max(0, margins.Width), System.Math.Max(0, margins.Height));
            int checksum = m_viewportRectangle.GetHashCode() ^ m_iSliceCount.GetHashCode() * 31 ^ m_totalPieSum.GetHashCode() * 17 ^ m_dStartAngle.GetHashCode() * 7;
            if (m_dimensions != null)
                checksum ^= m_dimensions.m_fX.GetHashCode() ^ m_dimensions.m_fY.GetHashCode() * 3 ^ m_dimensions.m_fZ.GetHashCode() * 5;
            if (checksum != m_layoutChecksum)
            {
                m_layoutChecksum = checksum;
                ChangedProperties |= PieCustomizations.LayoutingRelatedProperties;
            }
        }

        /// <summary>The camera takes the viewport's aspect ratio: its view and projection are those the frame draws and
        /// projects the titles with.</summary>
        internal void ApplyPointsForLighting()
        {
            UpdateCamCanvasSize();
        }

        internal void CalculateShadowYShift()
        {
            // Runs only when PieForceAutoFit, which a frame never is; this build's pie casts no shadow to shift.
        }

        internal void CreateBorderLine()
        {
            // This build's pie view and slices have no border line option: the slices' outlines are part of their mesh.
        }

        internal void DrawMiscellaneousPie2D()
        {
            // The pie has no 2D overlay of its own: its annotations and slice titles are drawn by the frame (DrawPieItems).
        }

        /// <summary>After the frame: the legend box's highlight change (m_bGraphicsInvalidationNeeded) was drawn.</summary>
        internal void DrawMiscellaneousPiePost()
        {
            if (m_legendBox3DPie != null)
                m_legendBox3DPie.m_bGraphicsInvalidationNeeded = false;
        }
    }
}
