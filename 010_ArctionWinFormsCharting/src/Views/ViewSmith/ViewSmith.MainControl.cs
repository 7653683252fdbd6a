// Written for this build from its callers: what the main control's Smith frame (LightningChartUltimate.SmithFrameAndRoundLegend.cs, .SmithDrawing.cs, .XYFrame.cs,
// .TouchAndCapture.cs, LightningChartUltimate.cs) reads of the Smith view under its names: pending updates, drawn series, the
// clip kept over the graph fill, gathered texts and draw data, and the frame's steps before and after drawing.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesRound;

namespace Arction.WinForms.Charting.Views.ViewSmith
{
    public partial class ViewSmith
    {
        /// <summary>The updates pending for the next frame.</summary>
        internal A.QB DS;

        /// <summary>Draw data of the view's test outlines, and the texts the axes gathered.</summary>
        internal List<DrawData> GV;
        internal List<BatchTextDrawItem> JV = new List<BatchTextDrawItem>();

        /// <summary>The event markers are to be placed again.</summary>
        internal bool EventMarkerPositionsDirty;

        /// <summary>The Smith series the frame draws and fits.</summary>
        internal List<SeriesBaseRound> JGC()
        {
            return new List<SeriesBaseRound>(m_listSmithLineSeries);
        }

        /// <summary>The chart's clip before the graph fill, and its restoring.</summary>
        internal RectangleF XOD()
        {
            return O != null && O.m_rd != null ? O.m_rd.GetClipRect() : RectangleF.Empty;
        }

        internal void XOD(RectangleF clip)
        {
            if (O != null && O.m_rd != null)
                O.m_rd.SetClipRect(clip);
        }

        /// <summary>Clip draw data of the axis' area: its circle (the drawn diameter) round its drawing centre.</summary>
        internal DrawData WOD(AxisSmith axis, bool insideGraph, bool innerCircle)
        {
            if (axis == null)
                return null;
            double radius = axis.m_drawDiam / 2.0;
            return MakeCircleClipDrawData(axis.DrawCenter, radius, radius);
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        /// <summary>A Smith view set to the chart gets its default axis when it has none (the Axis setter makes it).</summary>
        internal void DoOnCreateMethod()
        {
            if (m_Axis == null)
                Axis = null;
        }

        /// <summary>
        /// The frame starts: the titles and texts the last frame gathered are dropped (the frame gathers them again),
        /// and the axis takes the view's drawing centre; when it moved, the event markers are placed again.
        /// </summary>
        internal void SOD()
        {
            JV.Clear();
            KV.Clear();
            if (m_Axis != null && m_Axis.DrawCenter != DrawingCenter)
            {
                m_Axis.DrawCenter = DrawingCenter;
                EventMarkerPositionsDirty = true;
            }
        }

        /// <summary>The series' data changed (DS holds F): each series makes its draw data again, and the flag is taken.</summary>
        internal void UFC()
        {
            foreach (SeriesSmith.PointLineSeriesSmith series in m_listSmithLineSeries)
                series.IZ = true;
            DS &= ~A.QB.F;
        }

        /// <summary>The legend box changed size: the graph area and the circle are laid out again.</summary>
        internal void TFC()
        {
            HandleViewChanged();
        }

        internal void DHD()
        {
            // The event markers were placed in this frame (IUC): they stay until the axis moves again (SOD).
            EventMarkerPositionsDirty = false;
        }

        /// <summary>DrawingCompleted and DrawingOrAxisSizingFinished under the names the Smith frame calls them by.</summary>
        internal void DGC()
        {
            DrawingCompleted();
        }

        internal void BHD()
        {
            DrawingOrAxisSizingFinished();
        }
    }
}
