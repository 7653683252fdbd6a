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
        /// <summary>Position of the marker in axis values.</summary>
        [NonSerialized]
        internal PointDouble2D BP;
        /// <summary>Whether the marker follows the mouse position (with the FCB, GCB shifts) instead of its values.</summary>
        [NonSerialized]
        internal bool CP;
        [NonSerialized]
        internal int FCB;
        [NonSerialized]
        internal int GCB;
        /// <summary>Offsets of the symbol from its anchor, and the anchor's pixel position of the last frame.</summary>
        [NonSerialized]
        internal int SO;
        [NonSerialized]
        internal int TO;
        [NonSerialized]
        internal int QO;
        [NonSerialized]
        internal int RO;
        [NonSerialized]
        internal int WTB;
        [NonSerialized]
        internal int XTB;
        [NonSerialized]
        internal int YTB;
        [NonSerialized]
        internal int ZTB;
        [NonSerialized]
        internal int FUB;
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

        /// <summary>Forgets the symbol rectangles, so the next frame places the marker again.</summary>
        internal virtual void InvalidateBounds(bool symbolOnly = false)
        {
            m_rectSymbolPage0 = System.Drawing.RectangleF.Empty;
            m_rectSymbolPage1 = System.Drawing.RectangleF.Empty;
        }

        /// <summary>The symbol's shape, flag state and size; the markers with point-shape symbols override them.</summary>
        internal virtual Shape ConvertShapeType()
        {
            return SymbolShape();
        }

        internal virtual bool HaveFlag()
        {
            return false;
        }

        internal virtual float GetShapeWidth()
        {
            return GetHalfWidth() * 2f;
        }

        internal virtual float GetShapeHeight()
        {
            return GetHalfHeight() * 2f;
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

        internal bool UpdateModelViewCache(ViewXY view)
        {
            return false;
        }
    }
}
