// Written from its callers (the line collection drawing of 011's LightningChart_WpfControl_.cs/LightningChart.VectorPolygonsAndLineCollections.cs
// and 025's LightningChartUltimate.LineCollectionsAndMapLines.cs, LightningChartUltimate.PolygonSeriesAndLineCollections.cs): the steps and draw data that drawing asks of the collection. The
// geometry is the collection's own (EPB, for the visible X range of a pass); blinking builds it again with the
// chart's blink colour.
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class LineCollection
    {
        internal List<DrawDataSetD> m_drawDataMain;
        internal List<global::A.XH> QQB;
        /// <summary>011's name of the clip areas where the collection drawing tests them (025: ZKB).</summary>
        internal object m_drawDataSingleLineFilling { get { return ClipAreas; } }
        internal DrawData m_drawDataStencilMask;

        /// <summary>The owner view.</summary>
        internal ViewXY A
        {
            get { return OwnerView; }
        }

        /// <summary>The axes are taken from the view by the collection's axis indexes.</summary>
        internal void AttachAssignedItems(ViewXY view)
        {
            if (view == null)
            {
                return;
            }
            if (view.m_listXAxes != null && 0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < view.m_listXAxes.Count)
            {
                m_assignedXAxis = view.m_listXAxes[m_iAssignXAxisIndex];
            }
            if (view.m_listYAxes != null && 0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < view.m_listYAxes.Count)
            {
                m_assignedYAxis = view.m_listYAxes[m_iAssignYAxisIndex];
            }
        }

        /// <summary>The collection is not stacked: no vertical offsets to compute; they count as computed.</summary>
        internal void GetY0NBoundariesNGraphArea(ref bool offsetsCalculated)
        {
            offsetsCalculated = true;
        }

        /// <summary>The geometry of the pass (0 normal, 1 the second sweep page) for the X range.</summary>
        internal void DGC(double minX, double maxX, int pass)
        {
            EPB(minX, maxX, pass);
        }

        internal void VJC(double minX, double maxX, int pass)
        {
            EPB(minX, maxX, pass);
        }

        internal void iyang(double minX, double maxX, int pass)
        {
            EPB(minX, maxX, pass);
        }

        /// <summary>Blinking: the pass's geometry is dropped, so it is built again with the blink colour.</summary>
        internal void GEC(int pass)
        {
            XOB(pass);
        }

        /// <summary>
        /// The view's release of the series (zoom, pan, axis range, resize, new lines): both passes' geometry is dropped, so
        /// the next frame builds it again through the axes' ranges (012's view releases the series of a changed axis with XOB).
        /// </summary>
        internal override void ReleaseDrawData()
        {
            XOB();
        }

        internal void MakeBlinkingPassThru(int pass, bool disposeResources)
        {
            GEC(pass);
        }

        internal void iyanh(int pass, bool disposeResources)
        {
            GEC(pass);
        }

        /// <summary>
        /// The pass' lines (EPB's screen points, in pairs, with the style it made them in) for the drawing that asked: while the
        /// vector export paints, its path (cjlgt for pass 0, cjlgu for pass 1, which dmxbt draws); else the engine's draw data
        /// that GED draws (pass 0: QQB, one set for the X axis segment being drawn; pass 1: RQB).
        /// </summary>
        internal void MakePassDrawData(PointFloat[] points, LineStyle style, int pass)
        {
            LightningChart chart = B;
            if (chart.m_gdiExportRenderer != null)
            {
                fxpqn path = chart.m_gdiExportRenderer.CreateLineGeometry(points, true, style, true);
                if (pass == 0) cjlgt = path; else cjlgu = path;
                return;
            }
            DrawData data = chart.m_rd.MakeLineDrawData(points.ToRenderingEng(), true, style.m_fWidth, style.m_enumPattern, style.m_iPatternScale, style.m_enumAntiAliasing, style.m_color.ToArgb(), style.m_enumJointMitering, false, false);
            if (pass != 0)
            {
                DrawData.Dispose(RQB);
                RQB = data;
                return;
            }
            if (QQB != null)
                foreach (global::A.XH set in QQB)
                    foreach (DrawData item in set.L)
                        DrawData.Dispose(item);
            global::A.XH segmentSet = new global::A.XH();
            segmentSet.A = m_axisX.AL;
            segmentSet.L.Add(data);
            QQB = new List<global::A.XH> { segmentSet };
        }

        /// <summary>Lines have no area: the collection keeps no fill to draw.</summary>
        internal void DrawBackFill(double minX, double maxX, int pass)
        {
            // Right empty: a line collection has no fill settings (012's LineCollection carries none).
        }
    }
}
