// Written from its callers: what the chart's marker drawing (011's and 025's) reads from the polar and Smith event
// markers: whether a marker is clipped to the graph circle, where its symbol was drawn, its axis and angle under the
// drawings' names, and the argument of the polar marker's position change event.
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewSmith;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.EventMarkers
{
    public abstract partial class RoundEventMarkerBase
    {
        internal bool m_bClipInsideGraph = true;

        /// <summary>Top-left corner of the symbol as last drawn (025: VM, WM; 011: cjlsn, cjlso).</summary>
        internal int VM;
        internal int WM;

        /// <summary>
        /// The marker is not drawn outside the graph circle.
        /// </summary>
        [DefaultValue(true)]
        [Description("The marker is not drawn outside the graph circle.")]
        public bool ClipInsideGraph
        {
            get { return m_bClipInsideGraph; }
            set
            {
                m_bClipInsideGraph = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        internal int cjlsn
        {
            get { return VM; }
            set { VM = value; }
        }

        internal int cjlso
        {
            get { return WM; }
            set { WM = value; }
        }

        internal int m_pointSymbolPage0Floor
        {
            get { return VM; }
            set { VM = value; }
        }

        internal int m_pointSymbolPage0Ceil
        {
            get { return WM; }
            set { WM = value; }
        }

        /// <summary>The symbol's bounds on the page (011's name).</summary>
        internal System.Drawing.RectangleF cjlsl
        {
            get { return m_rectSymbolPage0; }
        }
    }

    public partial class PolarEventMarker
    {
        /// <summary>The axis the marker is on (the mouse item's m_axisPolar; 011: cjlt).</summary>
        internal AxisPolar m_axisAssigned
        {
            get { return m_axisPolar; }
            set { m_axisPolar = value; }
        }

        /// <summary>Whether the marker is drawn near the centre (011's drawing).</summary>
        internal CenterClipping m_CenterClipping;

        internal AxisPolar cjklt
        {
            get { return m_axisAssigned; }
        }

        /// <summary>Angle in radians (025: m_dAngleRadian; 011: ntbyf).</summary>
        internal double m_dAngleRadian
        {
            get { return m_dAngleX; }
        }

        internal double ntbyf
        {
            get { return m_dAngleX; }
        }

        /// <summary>The label's font and that font as the engine takes it (025's polar marker drawing).</summary>
        internal WpfFont m_font
        {
            get { return m_label != null ? m_label.m_font : null; }
        }

        internal Arction.RenderingDefinitions.SharedFont m_fontDX
        {
            get
            {
                WpfFont font = m_font;
                if (font == null)
                    return null;
                if (font.m_fontWinforms == null)
                    font.CalculateWinformsFont();
                return font.m_fontWinforms;
            }
        }

        /// <summary>The view asks the marker to be worked out again (the animation flag changes nothing here).</summary>
        internal void GEC(bool bPlayAnimations)
        {
            GEC();
        }

        /// <summary>Gives the label its font when it has none, before the marker is drawn in the view.</summary>
        internal void InitForThisRender(Views.ViewPolar.ViewPolar view)
        {
            if (m_label == null)
                return;
            if (m_label.m_font == null)
                m_label.m_font = FontFactory.CreateFont(ChartDefaults.FontSize);
            if (m_label.m_font.m_fontWinforms == null)
                m_label.m_font.CalculateWinformsFont();
        }
    }

    public partial class SmithEventMarker
    {
        /// <summary>The marker's impedance: real and imaginary part.</summary>
        internal double m_dReal;
        internal double m_dImg;

        /// <summary>Screen position of the marker, made by DSC from the impedance.</summary>
        internal PointFloatRD IN;

        [Description("Real part of the marker's impedance.")]
        public double RealValue
        {
            get { return m_dReal; }
            set
            {
                m_dReal = value;
                DSC(true);
            }
        }

        [Description("Imaginary part of the marker's impedance.")]
        public double ImgValue
        {
            get { return m_dImg; }
            set
            {
                m_dImg = value;
                DSC(true);
            }
        }

        /// <summary>The marker is not drawn (it is hidden).</summary>
        internal bool GIC
        {
            get { return !m_bVisible; }
        }

        /// <summary>Places the marker on the Smith axis of its view; with bNotify the change is told.</summary>
        internal void DSC(bool bNotify)
        {
            ViewSmith view = owner as ViewSmith;
            if (view != null && view.m_Axis != null)
            {
                PointFloat p = view.m_Axis.ValueToCoord(new SmithSeriesPoint(m_dReal, m_dImg), false);
                IN = new PointFloatRD(p.X, p.Y);
            }
            if (bNotify)
                NotifyChanged(this, this, 0, "");
        }
    }

    /// <summary>
    /// Argument of the polar event marker's position change: the marker and its new position; a handler sets
    /// CancelRendering to skip the redraw.
    /// </summary>
    public class PolarPositionChangedEventArgs : ChartEventArgs
    {
        public bool CancelRendering;
        public PolarEventMarker Marker;
        public PointPolar NewPosition;
    }
}
