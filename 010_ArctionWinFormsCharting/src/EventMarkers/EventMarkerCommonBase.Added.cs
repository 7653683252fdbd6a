using System;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.EventMarkers
{
    /// <summary>
    /// Written from its callers: the position, shifts, axes and draw data that the event markers of the newer
    /// build and the chart's marker drawing keep on a marker, and the hooks the series and chart markers override.
    /// </summary>
    public abstract partial class EventMarkerCommonBase<SYMBOL>
    {
        [NonSerialized]
        internal int WTB;
        [NonSerialized]
        internal int XTB;
        [NonSerialized]
        internal int YTB;
        [NonSerialized]
        internal int ZTB;
        [NonSerialized]
        internal DrawData DUB;
        [NonSerialized]
        internal DrawData VS;
        [NonSerialized]
        internal int m_iLastClickX;
        [NonSerialized]
        internal int m_iLastClickY;
        [NonSerialized]
        internal int m_iDiffX;

        /// <summary>The axes the marker is bound to.</summary>
        [NonSerialized]
        internal AxisX m_axisX;
        [NonSerialized]
        internal AxisY m_axisY;

        internal AxisX DP
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY EP
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>Mouse coordinates given in DIPs to pixels.</summary>
        internal static void ToDIP(ref int x, ref int y)
        {
            SDD(ref x, ref y);
        }

        /// <summary>The same hooks under the names the round markers override (each calls the one above).</summary>
        internal virtual Shape YHC()
        {
            return ConvertShapeType();
        }

        internal virtual bool ZHC()
        {
            return HaveFlag();
        }

        internal virtual float AIC()
        {
            return GetShapeWidth();
        }

        internal virtual float BIC()
        {
            return GetShapeHeight();
        }

        /// <summary>The mouse handling under the name the series markers override.</summary>
        internal new virtual bool MouseInteraction(MouseEventArgs e, MouseEventType type, A.MB buttons, bool itemMouseMove, bool mouseMovePressed, bool ignoreMouseMoveEvents)
        {
            return EFC(e, type, buttons, itemMouseMove, mouseMovePressed, ignoreMouseMoveEvents);
        }

        /// <summary>Releases the marker's draw data.</summary>
        internal virtual void QEC(bool recursive = false)
        {
            DisposeDrawData(recursive);
        }

        /// <summary>Whether the marker's look changed with the mouse since its last drawing (NO).</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            return NO;
        }
    }
}
