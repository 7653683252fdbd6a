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
        /// <summary>The top left of the symbol as the frame drew it: the symbol position a drag measures from.</summary>
        internal int WTB
        {
            get { return m_iSymbolXPix; }
            set { m_iSymbolXPix = value; }
        }

        internal int XTB
        {
            get { return m_iSymbolYPix; }
            set { m_iSymbolYPix = value; }
        }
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

        /// <summary>The views' mouse pass goes to the marker's own step (MouseInteraction, the series marker's drag),
        /// which tests the mouse over the marker (MB.F) as the pass does; the pass's flags go on as they come.</summary>
        internal override bool ProcessMouseEvent(MouseEventArgs e, MouseEventType type, MouseActionSorce source, bool a, bool b, bool c)
        {
            return MouseInteraction(e, type, A.MB.F, a, b, c);
        }

        /// <summary>Where in the symbol the marker was grabbed (the symbol less the mouse, SetItemDragStartPosition),
        /// which the drag adds to the mouse.</summary>
        internal override float FCB
        {
            get { return m_iXShiftPix; }
            set { m_iXShiftPix = (int)value; }
        }

        internal override float GCB
        {
            get { return m_iYShiftPix; }
            set { m_iYShiftPix = (int)value; }
        }

        /// <summary>Where the drag of the marker started (the press point), from which the frame draws a dragged chart
        /// marker (with how far it has been dragged, SO/TO, and where it was grabbed, FCB/GCB).</summary>
        internal override int QO
        {
            get { return NE; }
        }

        internal override int RO
        {
            get { return OE; }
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
