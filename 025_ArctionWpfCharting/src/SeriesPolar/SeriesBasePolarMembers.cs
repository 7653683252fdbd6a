// Members of the polar series written from their callers (the polar view and its legend box, and the chart's
// polar drawing in both of its versions), over the series' own state.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace Arction.Wpf.Charting.SeriesPolar
{
    public abstract partial class SeriesBasePolar
    {
        /// <summary>The series' mouse state (011's drawing's name).</summary>
        internal ObjectMouseState cjkkx
        {
            get { return m_mouseState; }
        }

        /// <summary>The polar axis the series is drawn on (012's name).</summary>
        [NonSerialized]
        internal AxisPolar KB;

        // Draw data of the series (the drawing code's names).
        [NonSerialized] internal DrawData DrawDataBackground;
        [NonSerialized] internal DrawData DrawDataSeriesFill;
        [NonSerialized] internal DrawData DrawDataSeriesStroke;
        [NonSerialized] internal DrawData m_drawDataLine;
        [NonSerialized] internal DrawData m_dataPoints;
        [NonSerialized] internal DrawData m_rectSteps;

        [NonSerialized] internal WpfFont m_font;
        [NonSerialized] internal SharedFont m_fontDX;

        // Drawing state.
        [NonSerialized] internal bool m_isDirty = true;
        [NonSerialized] internal bool m_isHighlighted;
        [NonSerialized] internal bool m_bModified;
        [NonSerialized] internal bool m_bClipForMouseHighlight;
        [NonSerialized] internal bool m_bMouseHighlightUpdateDD;

        /// <summary>The polar axis under the view's and the drawing code's names.</summary>
        /// <summary>The series' axis (the mouse drag code's name).</summary>
        internal AxisPolar axisPolar
        {
            get { return KB; }
        }

        internal AxisPolar OB
        {
            get { return KB; }
        }

        internal AxisPolar m_axisPolar
        {
            get { return KB; }
        }

        internal AxisPolar cjklt
        {
            get { return KB; }
        }

        /// <summary>The series' legend box entry (the drawing code's names).</summary>
        internal LegendBoxMouseObject GIB
        {
            get
            {
                if (m_legendBoxObject == null)
                    m_legendBoxObject = new LegendBoxMouseObject(this);
                return m_legendBoxObject;
            }
        }

        internal LegendBoxMouseObject cjktm
        {
            get { return GIB; }
        }

        /// <summary>
        /// Text of the series' legend box entry; false when the series is not shown in the legend box.
        /// </summary>
        internal bool EGC(out string text)
        {
            text = m_title != null ? m_title.m_strTitleText : "";
            return m_bShowInLegendBox && m_bVisible;
        }

        /// <summary>
        /// Frees the draw data; it is rebuilt on the next frame.
        /// </summary>
        internal void GEC(bool bPlayAnimations)
        {
            DrawDataBackground = DrawDataSeriesFill = DrawDataSeriesStroke = null;
            m_drawDataLine = m_dataPoints = m_rectSteps = null;
            m_isDirty = true;
            VG = true;
            InvalidateRendering();
        }

        /// <summary>
        /// Prepares the fonts of the series for a frame of the given view.
        /// </summary>
        internal void InitForThisRender(ViewPolar view)
        {
            if (m_title != null)
            {
                m_font = m_title.m_font;
                if (m_font != null)
                    m_fontDX = new SharedFont(m_font.Family.Source, (float)m_font.Size);
            }
        }

        /// <summary>
        /// Screen positions of the points are recalculated on the next frame; the layout offset is the radial
        /// offset of the series' layer.
        /// </summary>
        internal void PreCalculatePointPositions(double dLayoutOffset)
        {
            m_isDirty = false;
            m_bRenderDataDirty = true;
        }

        /// <summary>Updates the draw data of the series for the frame.</summary>
        internal void wyorf(int iOption)
        {
            m_bModified = true;
        }

        /// <summary>
        /// Change notice with the flags of 012's area series.
        /// </summary>
        internal void OnInternalPropertyChanged(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        /// <summary>
        /// Amplitude range of the points whose angle is within the range.
        /// </summary>
        public bool GetMinMaxFromAngleRange(out double dMin, out double dMax, double dAngleMin, double dAngleMax)
        {
            return GetMinMaxFromXRange(out dMin, out dMax, dAngleMin, dAngleMax);
        }
    }
}
