// Written for this build from its callers: what the main control's Smith frame (LightningChartUltimate.21/.22/.23/
// .59.cs, LightningChartUltimate.cs) reads of the Smith view under its names: pending updates, drawn series, the
// clip kept over the graph fill, gathered texts and draw data; frame steps this build has nothing to do for are plain.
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

        /// <summary>Clip draw data of an axis' area; none is made in this build.</summary>
        internal DrawData WOD(AxisSmith axis, bool insideGraph, bool innerCircle)
        {
            return null;
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        internal void DoOnCreateMethod() { }
        internal void SOD() { }
        internal void UFC() { }
        internal void TFC() { }
        internal void DHD() { }
        internal void DGC() { }
        internal void BHD() { }
        internal void ZOD(float x, float y) { }
        internal void APD(float x, float y) { }
    }
}
