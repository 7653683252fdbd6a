// Written from its callers: the licence notice overlays of the frame (fxppf.cs's logo, link and notice classes, and the
// chart's notice steps dmwle..dmwli that place them and draw them through _DrawOverlayLabel). 011's names of the
// overlays (fxppf, fxppg, fxpph, fxppj, fxppk) are the same classes.
using System;
using Arction.Wpf.Charting.OverlayElements;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// A notice drawn over the chart: an overlay label (text, bitmap fill) the chart places and draws.
    /// </summary>
    internal abstract class LightningChartPrintableMessageBase : IDisposable, global::A.H
    {
        /// <summary>The label drawn.</summary>
        internal OverlayLabel m_message;

        protected LightningChartPrintableMessageBase()
        {
            m_message = new OverlayLabel();
            m_message.m_strText = "";
        }

        /// <summary>011's name of the label.</summary>
        internal OverlayLabel apqcq
        {
            get { return m_message; }
        }

        /// <summary>025's names of the label: the text read for the notice texts (CheckLocalBank) and the fill
        /// whose cache is dropped (XHB).</summary>
        internal OverlayLabel CheckLocalBank
        {
            get { return m_message; }
        }

        internal OverlayLabel XHB
        {
            get { return m_message; }
        }

        /// <summary>Drops the label's cached drawing (after a device change).</summary>
        public void GEC()
        {
            if (m_message != null)
                m_message.GEC();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_message != null)
            {
                m_message.Dispose();
                m_message = null;
            }
        }
    }

    /// <summary>The centred logo notice (011's name).</summary>
    internal class fxppf : LightningChartPrintableLogo
    {
        internal fxppf(LightningChart chart) : base(chart) { }
    }

    /// <summary>The centred logo of the demo notice, shown half size in design mode (011's name).</summary>
    internal class fxppg : LightningChartPrintableLogo
    {
        internal fxppg(LightningChart chart) : base(chart) { }
    }

    /// <summary>The text-only notice in the middle of the chart (011's name).</summary>
    internal class fxpph : LightningChartPrintableNotice
    {
        internal fxpph() { }
    }

    /// <summary>The link image in the bottom right corner (011's name).</summary>
    internal class fxppj : LightningChartPrintableHyperlink
    {
        internal fxppj(LightningChart chart) : base(chart) { }
    }

    /// <summary>A text notice inside the bottom right margin, shown when enabled (011's name).</summary>
    internal class fxppk : LightningChartPrintableNotice
    {
        internal fxppk(LightningChart chart, string text, bool enabled)
        {
            m_message.m_strText = text ?? "";
            m_message.m_bVisible = enabled;
        }
    }
}
