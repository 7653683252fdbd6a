/*
 * Holds the parts and the drag geometry shared by all event markers: a title label, a point-shape
 * symbol and a pixel offset, each owned and disposed by the marker. At drag start it stores the
 * distance from the press point to the symbol's anchor, which is the centre or, for flag shapes,
 * the foot. Every later drag position is shifted by that distance before it reaches MouseMoveItem.
 * Hit testing uses two symbol rectangles, and InvalidateRenderData empties them, dirties or frees
 * the cached draw data, releases the symbol texture when disposing, and resets the cached
 * position. The setters swap a part by disposing the old one, or rebuild a default part when given
 * null, and then notify.
 */
using Arction.RenderingDefinitions;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.Wpf.Charting.EventMarkers
{
    [Serializable]
    [Description("Event marker common base class.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public abstract partial class EventMarkerCommonBase : MouseMoveItem, IRenderDataOwner
    {
        // Written from the callers: the mouse position at the last drag step.
        internal int PreviousMouseX;
        internal int PreviousMouseY;

        // Written from the callers (the polar and Smith markers override these): the symbol as the drawing reads
        // it, its texture, its shape and size, and the common mouse handling; the drag offset under the polar
        // marker's names.
        internal global::A.YH m_YHandle;
        /// <summary>
        /// Starts at -1. SymbolTextureID reads and writes it unchanged here, and derived markers
        /// may override that property.
        /// </summary>
        internal int m_iSymbolTextureID = -1;

        internal virtual global::A.YH SymbolData
        {
            // The marker's own symbol (a chart event marker's), read afresh on every read.
            get { ExtensionsClass.CopyData(m_symbol, ref m_YHandle); return m_YHandle; }
        }

        internal virtual int SymbolTextureID
        {
            get { return m_iSymbolTextureID; }
            set { m_iSymbolTextureID = value; }
        }

        /// <summary>
        /// Without a symbol, markers are treated as a rectangle.
        /// </summary>
        internal virtual Arction.RenderingDefinitions.Shape GetShape()
        {
            return m_symbol != null ? m_symbol.m_enumShape : Arction.RenderingDefinitions.Shape.Rectangle;
        }

        /// <summary>
        /// Returns false when there is no symbol, so the drag start then uses the centre anchoring.
        /// </summary>
        internal virtual bool IsFlagType()
        {
            // Flag symbols are anchored at their foot (as the drag start takes them).
            return m_symbol != null && (m_symbol.m_enumShape == Arction.RenderingDefinitions.Shape.Flag || m_symbol.m_enumShape == Arction.RenderingDefinitions.Shape.FlagLightning);
        }

        /// <summary>
        /// Width and height read as 0 without a symbol, which makes the drag offset just the symbol
        /// position minus the press point.
        /// </summary>
        internal virtual float GetWidth()
        {
            return m_symbol != null ? m_symbol.m_fWidth : 0f;
        }

        internal virtual float GetHeight()
        {
            return m_symbol != null ? m_symbol.m_fHeight : 0f;
        }

        internal virtual bool MouseEventHandlerCommon(System.Windows.Input.MouseEventArgs e, MouseEventType emType, CMouse mouseLast, bool bLeftButtonDown, bool bShiftDown, bool bCtrlDown)
        {
            // Right empty: the common pressing and dragging is MouseMoveItem's (SetItemDragStartPosition/SetItemDragPosition).
            return false;
        }

        /// <summary>
        /// Read-only alias of m_iDragOffsetX. The next property does the same for Y.
        /// </summary>
        internal int m_xMouseDragOffset
        {
            get { return m_iDragOffsetX; }
        }

        internal int m_yMouseDragOffset
        {
            get { return m_iDragOffsetY; }
        }

        #region Fields (13)

        internal Arction.Wpf.Charting.Titles.EventMarkerTitle m_label = null;

        internal PointShapeStyle m_symbol;
        internal bool m_bVisible = true;

        /// <summary>
        /// Null until CreateOffset or SetOffset runs.
        /// </summary>
        internal PointIntXY m_offset = null;

        /// <summary>
        /// Hit rectangles for the two pages. IsMouseOver accepts a point inside either one, and
        /// InvalidateRenderData resets both to RectangleF.Empty.
        /// </summary>
        internal RectangleF m_rectSymbolPage0 = new RectangleF();
        internal RectangleF m_rectSymbolPage1 = new RectangleF();

        /// <summary>
        /// Cursor that is used, when dragging item with mouse.
        /// </summary>
        [NonSerialized]
        protected System.Windows.Input.Cursor m_cursorDragging = MouseCursors.SizeWE;

        /// <summary>
        /// The drag offsets are recomputed at every drag start, so they are not serialized.
        /// </summary>
        [NonSerialized]
        internal int m_iDragOffsetX;

        [NonSerialized]
        internal int m_iDragOffsetY;

        /// <summary>
        /// Symbol pixel position that SetItemDragStartPosition measures the press point against.
        /// </summary>
        [NonSerialized]
        internal int m_iSymbolX;

        [NonSerialized]
        internal int m_iSymbolY;

        /// <summary>
        /// Typed as object. It is treated as a RenderingEngine.DrawData only after a type check,
        /// and it is disposed and nulled by InvalidateRenderData(true).
        /// </summary>
        [NonSerialized]
        internal object m_drawData;

        /// <summary>
        /// Set to int.MinValue by InvalidateRenderData, so no earlier cached position remains.
        /// </summary>
        [NonSerialized]
        internal int m_iCachedX;

        [NonSerialized]
        internal int m_iCachedY;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Event marker base constructor.
        /// </summary>
        public EventMarkerCommonBase()
            : base()
        {

        }

        /// <summary>
        /// Event marker base constructor.
        /// </summary>
        /// <param name="owner">Owner/parent chart node reference.</param>
        public EventMarkerCommonBase(IChartNode owner)
            : base(owner)
        {

        }

        #endregion Constructors

        #region Methods (14)

        /// <summary>
        /// Replaces any existing label with a default title: chart default font size, white text,
        /// right and bottom alignment, no shadow.
        /// </summary>
        protected virtual void CreateLabel()
        {
            if (m_label != null) m_label.Dispose();

            m_label = new Arction.Wpf.Charting.Titles.EventMarkerTitle(this);
            // A font already present on the new title is disposed before it is replaced, so it is
            // not left undisposed.
            if (m_label.m_font != null) m_label.m_font.Dispose();
            m_label.m_font = FontFactory.CreateFont(ChartDefaults.FontSize);
            m_label.m_color = Color.White;
            m_label.m_enumHorizAlign = AlignmentHorizontal.Right;
            m_label.m_enumVertAlign = AlignmentVertical.Bottom;
            m_label.m_shadow.m_style = TextShadowStyle.Off;
        }

        /// <summary>
        /// Replaces any existing symbol with a 10 by 10 rectangle in red, black and yellow, with a
        /// rightward gradient.
        /// </summary>
        protected virtual void CreateSymbol()
        {
            if (m_symbol != null) m_symbol.Dispose();

            m_symbol = new Arction.Wpf.Charting.PointShapeStyle(this);
            m_symbol.m_color1 = Color.Red;
            m_symbol.m_color2 = Color.Black;
            m_symbol.m_color3 = Color.Yellow;
            m_symbol.m_enumLinearGradientDirection = Direction.Right;
            m_symbol.m_enumShape = Arction.RenderingDefinitions.Shape.Rectangle;
            m_symbol.m_fHeight = 10;
            m_symbol.m_fWidth= 10;
        }

        protected virtual void CreateOffset()
        {
            if (m_offset != null) m_offset.Dispose();

            m_offset = new PointIntXY(this, 0, 0);
        }

        /// <summary>
        /// Child parts are disposed only when disposing is true. The fields are nulled in either
        /// case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_symbol != null) m_symbol.Dispose();
                if (m_label != null) m_label.Dispose();
                if (m_offset != null) m_offset.Dispose();

                // Runs while m_symbol is still referenced, so the texture index can be read for
                // release before the field is nulled.
                InvalidateRenderData(true);
            }

            m_label = null;
            m_offset = null;
            m_cursorDragging = null;
            m_symbol = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The interface entry point never disposes. It only dirties the draw data and clears the
        /// hit rectangles.
        /// </summary>
        void IRenderDataOwner.InvalidateRenderData()
        {
            InvalidateRenderData(false);
        }

        /// <summary>
        /// With dispose true the draw data is freed and the symbol texture is released. Otherwise
        /// the draw data is only marked dirty.
        /// </summary>
        internal virtual void InvalidateRenderData(bool dispose = false)
        {
            m_rectSymbolPage0 = RectangleF.Empty;
            m_rectSymbolPage1 = RectangleF.Empty;
            if (dispose)
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_drawData);
            }
            else if (m_drawData is Arction.RenderingEngine.DrawData)
            {
                (m_drawData as Arction.RenderingEngine.DrawData).MarkVertexDataDirty();
            }

            if (dispose && m_symbol != null && m_symbol.m_iTextureIndex != -1)
            {
                ExtensionsClass.ReleaseResource(OwnerChart, ref m_symbol.m_iTextureIndex);
            }
            m_iCachedX = int.MinValue;
            m_iCachedY = int.MinValue;
        }

        /// <summary>
        /// Hit test against the symbol rectangle on either page (the mouse handling's test). Edges count as inside
        /// because both comparisons include equality.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            return
                  (x >= m_rectSymbolPage0.X && x <= m_rectSymbolPage0.Right && y >= m_rectSymbolPage0.Y && y <= m_rectSymbolPage0.Bottom)
               || (x >= m_rectSymbolPage1.X && x <= m_rectSymbolPage1.Right && y >= m_rectSymbolPage1.Y && y <= m_rectSymbolPage1.Bottom);
        }

        /// <summary>The same test from device-independent units with useDIP.</summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // Converts x and y by reference through MouseItemBase.KIC only when useDIP is set,
            // then runs the pixel test.
            if (useDIP)
                MouseItemBase.KIC(ref x, ref y);
            return IsMouseOver(x, y);
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // The drag cursor is not serialized, so it is restored here before relinking.
            m_cursorDragging = MouseCursors.SizeWE;
            RelinkOwner(this);
        }

        /// <summary>
        /// The old label is disposed only if it is a different instance, so assigning the current
        /// label again keeps it alive. Null builds a fresh default.
        /// </summary>
        internal void SetLabel(Arction.Wpf.Charting.Titles.EventMarkerTitle label)
        {
            if (m_label != null && m_label != label)
                m_label.Dispose();

            m_label = label;

            if (m_label != null)
                m_label.RelinkOwner(this);
            else
                CreateLabel();
        }

        /// <summary>
        /// Same rule as SetLabel: a different old symbol is disposed, and null creates the default
        /// 10 by 10 rectangle.
        /// </summary>
        internal void SetSymbol(PointShapeStyle symbol)
        {
            if (m_symbol != null && m_symbol != symbol)
                m_symbol.Dispose();

            m_symbol = symbol;

            if (m_symbol != null)
                m_symbol.RelinkOwner(this);
            else
                CreateSymbol();
        }

        /// <summary>
        /// Same rule for the offset: null creates a new (0, 0) offset.
        /// </summary>
        internal void SetOffset(PointIntXY offset)
        {
            if (m_offset != null && m_offset != offset)
                m_offset.Dispose();

            m_offset = offset;

            if (m_offset != null)
                m_offset.RelinkOwner(this);
            else
                CreateOffset();
        }

        protected override void SetItemDragStartPosition()
        {
            base.SetItemDragStartPosition();

            // Records the press point as the starting previous mouse position.
            PreviousMouseX = MouseDownX;
            PreviousMouseY = MouseDownY;

            // Flag shapes are anchored at their foot: X at the symbol position, Y one symbol
            // height below. Example: symbol Y 100, press Y 95, height 10 gives offset 15.
            // The shape and size are the marker's own symbol's (a series marker keeps its symbol under its own type).
            if (IsFlagType())
            {
                //marker feet center (0.0) vs. mouse press
                m_iDragOffsetX = m_iSymbolX - MouseDownX;
                m_iDragOffsetY = (int)(m_iSymbolY - (float)MouseDownY + GetHeight());
            }
            else
            {
                // Centre anchoring: symbol X 100, press X 98 and width 10 give 100 - 98 + 5 = 7.
                // The cast truncates fractions toward zero, so 2.5 becomes 2.
                m_iDragOffsetX = (int)(m_iSymbolX - (float)MouseDownX + GetWidth() / 2f);
                m_iDragOffsetY = (int)(m_iSymbolY - (float)MouseDownY + GetHeight() / 2f);
            }

            // Moving the grab point changes the geometry, so the cached vertices are marked dirty.
            if (m_drawData is Arction.RenderingEngine.DrawData)
            {
                (m_drawData as Arction.RenderingEngine.DrawData).MarkVertexDataDirty();
            }
        }

        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            // Every drag position is shifted by the offset before MouseMoveItem sees it. Example:
            // mouse X 200 with offset 7 passes 207.
            base.SetItemDragPosition((x + m_iDragOffsetX), (y + m_iDragOffsetY), FinalPosition);
        }

        internal override bool TDC(INodeOwner owner)
        {
            bool bRet = base.TDC(owner);

            // The label is dereferenced without a null check. This relies on the label being set,
            // which CreateLabel and SetLabel ensure.
            bRet |= m_label.RelinkOwner(this);

            // A missing symbol is recreated here. A missing offset is not.
            if (m_symbol != null) bRet |= m_symbol.RelinkOwner(this);
            else CreateSymbol();

            if (m_offset != null) bRet |= m_offset.RelinkOwner(this);

            return bRet;
        }

        internal override void SDC(object sender, object item, uint flags, string propertyName)
        {
            // Forwards the marker itself as the sender, replacing the sender it received.
            base.SDC(this, item, flags, propertyName);

            if (m_drawData is Arction.RenderingEngine.DrawData)
                (m_drawData as Arction.RenderingEngine.DrawData).MarkVertexDataDirty();
            // The frame keeps the symbol's draw data in drawData: a changed symbol is drawn anew, not only moved.
            if (drawData != null)
                drawData.MarkVertexDataDirty();
        }

        #endregion Methods

        #region Properties (4)

        [Description("Is event marker visible or not.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }

            set
            {
                // Notifies even when the value is unchanged. The other setters below do the same.
                m_bVisible = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Event marker title.")]
        public Arction.Wpf.Charting.Titles.EventMarkerTitle Label
        {
            get
            {
                return m_label;
            }

            set
            {
                SetLabel(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Marker symbol.")]
        public PointShapeStyle Symbol
        {
            get
            {
                return m_symbol;
            }

            set
            {
                SetSymbol(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Symbol offset from it's designated position.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }

            set
            {
                SetOffset(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        #endregion Properties

        /// <summary>
        /// Builds the three default parts. Neither constructor of this class calls it, so until it
        /// or the setters run, the parts are null.
        /// </summary>
        protected virtual void Construct()
        {
            CreateLabel();
            CreateSymbol();
            CreateOffset();
        }
    }
}
