// Written for this build from its callers (ViewPolar derives from it; the polar axes, sectors, the view base and
// the main control use its lists and margins): no file of the tree declares it.
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.Views.ViewRound;

namespace Arction.WinForms.Charting.Views.ViewPolar
{
    /// <summary>
    /// Base class of the polar view: its series, sectors, annotations, event markers and zoom options.
    /// </summary>
    [Serializable]
    public abstract class ViewPolarBase : ViewRoundBase
    {
        internal List<PointLineSeriesPolar> m_listPolarLineSeries = new List<PointLineSeriesPolar>();
        internal List<AreaSeriesPolar> m_listAreaSeriesPolar = new List<AreaSeriesPolar>();
        internal List<Sector> m_listSectors = new List<Sector>();
        internal List<AnnotationPolar> m_listAnnotations = new List<AnnotationPolar>();
        internal List<PolarEventMarker> m_listEventMarkers = new List<PolarEventMarker>();
        internal ZoomPanOptionsPolar m_zoomPanOptions;

        protected ViewPolarBase()
        {
        }

        protected ViewPolarBase(LightningChartUltimate owner)
            : base(owner)
        {
        }

        protected override void CreateZoomPanOptions()
        {
            if (m_zoomPanOptions != null)
            {
                m_zoomPanOptions.Dispose();
            }
            m_zoomPanOptions = new ZoomPanOptionsPolar(this);
        }

        internal override ZoomPanOptionsRound LGC()
        {
            return m_zoomPanOptions;
        }

        /// <summary>The line and area series of the view, in that order.</summary>
        internal List<SeriesBasePolar> HPD()
        {
            List<SeriesBasePolar> list = new List<SeriesBasePolar>();
            if (m_listPolarLineSeries != null)
            {
                list.AddRange(m_listPolarLineSeries);
            }
            if (m_listAreaSeriesPolar != null)
            {
                list.AddRange(m_listAreaSeriesPolar);
            }
            return list;
        }

        /// <summary>Pans the amplitude range of the axis by a tenth of its span (down when scrolling down), as the user's
        /// input (the axis raises RangeChanged).</summary>
        internal void MouseWheelPanOnAxis(bool scrollDown, AxisPolar axis)
        {
            double span = axis.MaxAmplitude - axis.MinAmplitude;
            double shift = (scrollDown ? -0.1 : 0.1) * span;
            axis.m_bUserInput = true;
            axis.SetRange(axis.MinAmplitude + shift, axis.MaxAmplitude + shift);
            axis.m_bUserInput = false;
        }

        /// <summary>
        /// Zooms the amplitude range of the axis by the zoom factor, keeping the minimum: scrolling down widens the
        /// range, up narrows it. The change is the user's input (the axis raises RangeChanged).
        /// </summary>
        internal void MouseWheelZoomOnAxis(bool scrollDown, AxisPolar axis, int mouseX, int mouseY)
        {
            double factor = (m_zoomPanOptions != null && m_zoomPanOptions.m_dZoomFactor > 0) ? m_zoomPanOptions.m_dZoomFactor : 2.0;
            double span = axis.MaxAmplitude - axis.MinAmplitude;
            double newSpan = scrollDown ? span * factor : span / factor;
            axis.m_bUserInput = true;
            axis.SetRange(axis.MinAmplitude, axis.MinAmplitude + newSpan);
            axis.m_bUserInput = false;
        }
    }
}
