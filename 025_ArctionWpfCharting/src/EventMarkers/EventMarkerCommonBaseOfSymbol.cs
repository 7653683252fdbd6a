// Written from its callers (SeriesEventMarker): the event marker base typed by its symbol style. It is an
// EventMarkerCommonBase (the chart's marker drawing takes that), keeps the symbol under its own type, the owner
// series and its axes, and the drag target in values.
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Event marker base with a symbol of type SYMBOL.
    /// </summary>
    [Serializable]
    [Description("Event marker common base class.")]
    public abstract class EventMarkerCommonBase<SYMBOL> : EventMarkerCommonBase where SYMBOL : ChartNode
    {
        /// <summary>The symbol style (the base's <see cref="EventMarkerCommonBase.m_symbol"/> is not used).</summary>
        internal new SYMBOL m_symbol;

        /// <summary>
        /// Marker symbol under its own type: the one the drawing and the hit test read (the base's <see
        /// cref="EventMarkerCommonBase.Symbol"/> holds a style nothing draws). Same ownership rule as the base's
        /// SetSymbol: a different symbol disposes the old one, null recreates the default.
        /// </summary>
        [Description("Marker symbol.")]
        public new SYMBOL Symbol
        {
            get { return m_symbol; }
            set
            {
                if (m_symbol != null && m_symbol != value)
                    m_symbol.Dispose();
                m_symbol = value;
                if (m_symbol != null)
                    m_symbol.RelinkOwner(this);
                else
                    CreateSymbol();
                NotifyChanged(this, this, 0, "");
            }
        }

        /// <summary>Symbol settings copied for the drawing; made on first read.</summary>
        [NonSerialized]
        internal SymbolData m_symbolData;

        /// <summary>Position is the drag target in values (m_itemdragcurrent): set while a drag is solved.</summary>
        internal bool m_bSpecifyProgrammaticallyPositionByValue;

        /// <summary>The drag target, axis values.</summary>
        [NonSerialized]
        internal PointDouble2D m_itemdragcurrent = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>Marker is drawn inside the graph area only.</summary>
        internal bool m_bClipInsideGraph = true;

        /// <summary>The marker's state changed so that the chart must be drawn again.</summary>
        [NonSerialized]
        internal bool m_bRepaintNeeded;

        /// <summary>Mouse state before and after the last mouse event's actions.</summary>
        internal ObjectMouseState m_enumObjectStateStart
        {
            get { return m_OldMouseState; }
        }

        internal ObjectMouseState m_enumObjectStateEnd
        {
            get { return m_mouseState; }
        }

        protected EventMarkerCommonBase()
            : base()
        {
        }

        protected EventMarkerCommonBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>The series the marker is attached to (the owner node).</summary>
        internal IChartNode Series
        {
            get { return Owner; }
        }

        /// <summary>The owner series as 025's chart reads it (null while the marker is not yet bound; the chart then calls SetReferences).</summary>
        internal IChartNode m_ownerSeries
        {
            get { return Owner; }
        }

        /// <summary>The chart.</summary>
        internal LightningChart m_owner
        {
            get { return OwnerChart; }
        }

        /// <summary>Axes of the owner series the marker's values are in.</summary>
        internal AxisX XAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY YAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>The X axis the marker is on (the chart event markers' name).</summary>
        internal AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }

        /// <summary>Symbol position, pixels, and the symbol offset.</summary>
        internal int X
        {
            get { return m_iSymbolX; }
        }

        internal int Y
        {
            get { return m_iSymbolY; }
        }

        internal int XOffset
        {
            get { return m_offset != null ? m_offset.m_iX : 0; }
        }

        internal int YOffset
        {
            get { return m_offset != null ? m_offset.m_iY : 0; }
        }

        /// <summary>Press point's distance from the marker anchor.</summary>
        internal int m_dragOffsetX
        {
            get { return m_iDragOffsetX; }
            set { m_iDragOffsetX = value; }
        }

        internal int m_dragOffsetY
        {
            get { return m_iDragOffsetY; }
            set { m_iDragOffsetY = value; }
        }

        /// <summary>Symbol settings for the drawing (under the symbol's own settings type).</summary>
        internal new virtual SymbolData SymbolData
        {
            get { return m_symbolData ?? (m_symbolData = new SymbolData()); }
        }

        internal virtual Shape GetSymbolShape()
        {
            return Shape.Rectangle;
        }

        /// <summary>The symbol is a flag (anchored at its foot).</summary>
        internal virtual bool IsPikeType()
        {
            Shape shape = GetSymbolShape();
            return shape == Shape.Flag || shape == Shape.FlagLightning;
        }

        internal virtual float GetSymbolWidth()
        {
            // The symbol settings' size (the series marker answers from its own symbol).
            return SymbolData.Width;
        }

        internal virtual float GetSymbolHeight()
        {
            return SymbolData.Height;
        }

        // The base's shape and size queries (the chart's marker drawing) answer with this symbol's.
        internal override Shape GetShape()
        {
            return GetSymbolShape();
        }

        internal override bool IsFlagType()
        {
            return IsPikeType();
        }

        internal override float GetWidth()
        {
            return GetSymbolWidth();
        }

        internal override float GetHeight()
        {
            return GetSymbolHeight();
        }

        /// <summary>Frees the symbol's draw data; with disposeTexture also its texture.</summary>
        internal virtual void DisposeFigureTextures(bool disposeTexture = false)
        {
            InvalidateRenderData(disposeTexture);
        }

        /// <summary>
        /// A mouse event reached the marker: keeps the mouse state before and after it; true when the chart
        /// must be drawn again.
        /// </summary>
        internal virtual bool RespondToMouse(System.Windows.Input.MouseEventArgs InputE, MouseEventType eventType, Arction.Wpf.Charting.Views.ViewBase ParentView, bool bDoNotCheckAgain, bool bIsMouseDragDefined, bool bAllowToGenerateEventCausingRedraw)
        {
            return m_enumObjectStateStart != m_enumObjectStateEnd;
        }

        /// <summary>Change notice of the marker, passed on towards the chart.</summary>
        internal void UpdateGraphWithThisSeriesEventMarkerFlags(object sender, object item, uint flags, string propertyName)
        {
            SDC(sender, item, flags, propertyName);
        }
    }
}
