// Written for this build from its callers (ViewSmith derives from it; the Smith axis maps through it between the
// unit circle and the screen): no file of the tree declares it.
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesSmith;
using Arction.WinForms.Charting.Views.ViewRound;

namespace Arction.WinForms.Charting.Views.ViewSmith
{
    /// <summary>
    /// Base class of the Smith view: its series, annotations, event markers and zoom options.
    /// </summary>
    [Serializable]
    public abstract class ViewSmithBase : ViewRoundBase
    {
        internal List<PointLineSeriesSmith> m_listSmithLineSeries = new List<PointLineSeriesSmith>();
        internal List<AnnotationSmith> m_listAnnotations = new List<AnnotationSmith>();
        internal List<SmithEventMarker> m_listEventMarkers = new List<SmithEventMarker>();
        internal ZoomPanOptionsRound m_zoomPanOptions;

        protected ViewSmithBase()
        {
        }

        protected ViewSmithBase(LightningChartUltimate owner)
            : base(owner)
        {
        }

        protected override void CreateZoomPanOptions()
        {
            if (m_zoomPanOptions != null)
            {
                m_zoomPanOptions.Dispose();
            }
            m_zoomPanOptions = new ZoomPanOptionsRound(this);
        }

        internal override ZoomPanOptionsRound LGC()
        {
            return m_zoomPanOptions;
        }

        /// <summary>Diameter of the unit circle in pixels (NaN before the view was laid out).</summary>
        internal double CircleDiameter
        {
            get { return YU > 0 ? YU : double.NaN; }
        }

        /// <summary>A unit-circle point to screen coordinates.</summary>
        internal Arction.RenderingDefinitions.PointFloat ToScreenCoord(Arction.RenderingDefinitions.PointFloat unitCirclePoint, bool useDIP)
        {
            return UCValueToCoords(unitCirclePoint, useDIP);
        }
    }
}
