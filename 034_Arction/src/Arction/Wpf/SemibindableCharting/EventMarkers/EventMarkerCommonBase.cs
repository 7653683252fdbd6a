using Arction.RenderingEngine;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Input;

namespace Arction.Wpf.SemibindableCharting.EventMarkers
{
    /// <summary>
    /// Event marker common base class.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Event marker common base class.")]
    public abstract class EventMarkerCommonBase<SYMBOL> : MouseMoveItem, Circuit.IRenderable where SYMBOL : ChartNode
    {
        /// <summary>
        /// Is Marker is clipped inside graph area.
        /// </summary>
        internal bool m_bClipInsideGraph = true;

        /// <summary>Symbol data</summary>
        [NonSerialized]
        internal Circuit.ISymbol SymbolDataCache;

        /// <summary>Label</summary>
        internal Titles.EventMarkerTitle m_label;

        /// <summary>
        /// Static marker offset after positioning.
        /// </summary>
        internal PointIntXY m_offset;

        /// <summary>Symbol</summary>
        internal SYMBOL m_symbol;

        /// <summary>Store label's rect (RenderControl coordinates) in Page Index 0.</summary>
        internal System.Drawing.RectangleF m_rectSymbolPage0 = default(System.Drawing.RectangleF);

        /// <summary>Store label's rect (RenderControl coordinates) in Page Index 1.</summary>
        internal System.Drawing.RectangleF m_rectSymbolPage1 = default(System.Drawing.RectangleF);

        [NonSerialized]
        internal int DX;

        [NonSerialized]
        internal int DY;

        [NonSerialized]
        internal int X;

        [NonSerialized]
        internal int Y;

        /// <summary>Vertex Data</summary>
        [NonSerialized]
        internal object VertexData;

        [System.NonSerialized]
        internal int RenderCacheA;

        [System.NonSerialized]
        internal int RenderCacheB;

        /// <summary>
        /// Used to move Event Marker symbol by it new position.
        /// </summary>
        protected System.Windows.Input.Cursor m_cursorDragging = MouseCursors.SizeWE;

        #region DependencyProperties

        /// <summary>
        /// Gets or sets is event marker visible or not. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets is event marker visible or not. This is a dependency property.")]
        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        /// <summary>Identifies the Visible dependency property.</summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(EventMarkerCommonBase<SYMBOL>), new PropertyMetadata(true, VisibleChanged));

        /// <summary>
        /// Gets or sets label. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets label. This is a dependency property.")]
        public Titles.EventMarkerTitle Label
        {
            get => (Titles.EventMarkerTitle)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>Identifies the Label dependency property.</summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(Titles.EventMarkerTitle), typeof(EventMarkerCommonBase<SYMBOL>), new PropertyMetadata(null, LabelChanged));

        /// <summary>
        /// Gets or sets symbol offset from it's designated position. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets symbol offset from it's designated position. This is a dependency property.")]
        public PointIntXY Offset
        {
            get => (PointIntXY)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        /// <summary>Identifies the Offset dependency property.</summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(PointIntXY), typeof(EventMarkerCommonBase<SYMBOL>), new PropertyMetadata(null, OffsetChanged));

        /// <summary>
        /// Gets or sets if Marker is clipped inside graph area. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets if Marker is clipped inside graph area. This is a dependency property.")]
        public bool ClipInsideGraph
        {
            get => (bool)GetValue(ClipInsideGraphProperty);
            set => SetValue(ClipInsideGraphProperty, value);
        }

        /// <summary>Identifies the ClipInsideGraph dependency property.</summary>
        public static readonly DependencyProperty ClipInsideGraphProperty = DependencyProperty.Register("ClipInsideGraph", typeof(bool), typeof(EventMarkerCommonBase<SYMBOL>), new PropertyMetadata(true, ClipInsideGraphChanged));

        #endregion DependencyProperties

        /// <summary>
        /// EventMarkerCommonBase
        /// </summary>
        public EventMarkerCommonBase() : base()
        {
            // These virtual calls run before any derived constructor body, so overrides cannot
            // rely on fields that a derived constructor sets.
            CreateLabel();
            CreateSymbol();
            CreateOffset();
        }

        /// <summary>
        /// EventMarkerCommonBase
        /// </summary>
        /// <param name="owner"></param>
        public EventMarkerCommonBase(IChartNode owner) : base(owner)
        {
            CreateLabel();
            CreateSymbol();
            CreateOffset();
        }

        /// <summary>
        /// ISymbol data
        /// </summary>
        internal virtual Circuit.ISymbol SymbolData => null;

        /// <summary>
        /// Gets symbol shape.
        /// </summary>
        internal virtual Shape GetSymbolShape()
        {
            // This base version only reports an information message and falls back to Bitmap, and
            // it runs when a derived class does not override it.
            Library.ReportMessage(MessageSeverity.Information, MessageType.MissingImplementation, this, LocalString.Light(13726), new StackTrace().ToString(), false, null);
            return Shape.Bitmap;
        }

        /// <summary>
        /// Gets and sets symbol texture ID.
        /// </summary>
        internal virtual int SymbolTextureID { get; set; }

        /// <summary>
        /// Inherited Label create.
        /// </summary>
        protected virtual void CreateLabel()
        {
            if (m_label != null) m_label.Dispose();
            m_label = new Titles.EventMarkerTitle(this) as Titles.EventMarkerTitle;

            if (m_label.m_font != null) m_label.m_font.Dispose();
            m_label.m_font = Circuit.FontFactory.Create(Circuit.FontDefaults.General);
            m_label.m_color = Color.White;
            m_label.m_enumHorizAlign = AlignmentHorizontal.Right;
            m_label.m_enumVertAlign = Arction.Wpf.SemibindableCharting.AlignmentVertical.Bottom;
            m_label.m_shadow.m_style = TextShadowStyle.Off;

            m_label.m_font.SetOwner(m_label);

            m_label.SetCurrentValue(Titles.TitleBase.FontProperty, m_label.m_font);
            m_label.SetCurrentValue(Titles.TitleBase.ColorProperty, ConversionRoutines.ToMediaColor(m_label.m_color));
            m_label.SetCurrentValue(Titles.EventMarkerTitle.HorizontalAlignProperty, m_label.m_enumHorizAlign);
            m_label.SetCurrentValue(Titles.EventMarkerTitle.VerticalAlignProperty, m_label.m_enumVertAlign);
            m_label.m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_label.m_shadow.m_style);

            // m_label is assigned before this call, so LabelChanged finds the same instance and
            // returns without disposing it or raising Changed.
            SetCurrentValue(LabelProperty, m_label);
        }

        /// <summary>
        /// Symbol create.
        /// </summary>
        protected virtual void CreateSymbol()
        {
        }

        /// <summary>
        /// Inherited Offset create.
        /// </summary>
        protected virtual void CreateOffset()
        {
            if (m_offset != null) m_offset.Dispose();
            m_offset = new PointIntXY(this, 0, 0) as PointIntXY;
            SetCurrentValue(OffsetProperty, m_offset);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs before the children are disposed and nulled, because it also invalidates
                // the symbol and label render data and frees the vertex data and the texture.
                InvalidateRenderData(true);
                if (m_symbol != null) m_symbol.Dispose();
                if (m_label != null) m_label.Dispose();
                if (m_offset != null) m_offset.Dispose();
            }
            // References are cleared on both the disposing and the finalizer path, but children
            // are disposed only when disposing is true.
            m_label = null;
            m_offset = null;
            m_cursorDragging = null;
            m_symbol = default(SYMBOL);
            base.Dispose(disposing);
        }

        /// <summary>
        /// The interface path passes false, so vertex data and the texture are kept and only marked
        /// stale.
        /// </summary>
        void Circuit.IRenderable.InvalidateRenderData()
        {
            InvalidateRenderData(false);
        }

        /// <summary>
        /// Clears cached render data.
        /// </summary>
        /// <param name="dispose"></param>
        internal virtual void InvalidateRenderData(bool dispose = false)
        {
            // IsMouseOver reads these rectangles, so clearing them here also changes hit testing.
            m_rectSymbolPage0 = System.Drawing.RectangleF.Empty;
            m_rectSymbolPage1 = System.Drawing.RectangleF.Empty;

            // Disposing frees the vertex data, while a plain invalidation keeps the buffer and
            // marks it dirty so it is rebuilt.
            if (dispose)
            {
                DrawData.DisposeAndNull(ref VertexData);
            }

            else
            {
                if (this.VertexData is DrawData)
                {
                    (this.VertexData as DrawData).MarkVertexDataDirty();
                }
            }

            if (this.m_symbol is Circuit.IRenderable)
            {
                (this.m_symbol as Circuit.IRenderable).InvalidateRenderData();
            }

            // The texture is released only on dispose and only for a non-negative ID. The ID goes
            // through ref, and whatever ReleaseTexture leaves is written back to SymbolTextureID.
            if (dispose && 0 <= SymbolTextureID)
            {
                int textureID = SymbolTextureID;
                ExtensionsClass.ReleaseTexture(Library, ref textureID);
                SymbolTextureID = textureID;
            }

            if (m_label != null)
            {
                m_label.InvalidateRenderData();
            }

            // Both caches are reset to int.MinValue on every invalidation, with or without
            // dispose.
            RenderCacheA = int.MinValue;
            RenderCacheB = int.MinValue;
        }

        /// <summary>
        /// Method is called when deserialization has been performed.
        /// </summary>
        /// <param name="context">StreamingContext.</param>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Re-links label, symbol and offset to this marker after deserialization. If there is
            // no symbol, SetOwner calls CreateSymbol.
            SetOwner(this);
        }

        /// <summary>
        /// Sets and initializes Label.
        /// </summary>
        /// <param name="label"></param>
        internal void SetLabel(Titles.EventMarkerTitle label)
        {
            // Passing the current label again keeps it alive, and only a different instance is
            // disposed.
            if (m_label != null && m_label != label)
            {
                m_label.Dispose();
            }

            m_label = label;
            // Because the field is set first, the LabelChanged callback raised here returns early,
            // even for null.
            SetCurrentValue(LabelProperty, m_label);

            if (m_label != null)
            {
                m_label.SetOwner(this);
            }

            else
            {
                // A null label is replaced by a default one, so m_label is non-null after this
                // method returns.
                CreateLabel();
            }
        }

        /// <summary>
        /// Sets and initializes Symbol.
        /// </summary>
        /// <param name="symbol"></param>
        internal void SetSymbol(SYMBOL symbol)
        {
            // A symbol has no dependency property, so only the field changes here.
            if (m_symbol != null && m_symbol != symbol)
            {
                m_symbol.Dispose();
            }

            m_symbol = symbol;

            if (m_symbol != null)
            {
                m_symbol.SetOwner(this);
            }

            else
            {
                // The base CreateSymbol does nothing, so m_symbol stays null unless a derived
                // class creates one.
                CreateSymbol();
            }
        }

        /// <summary>
        /// Sets and initializes Offset.
        /// </summary>
        /// <param name="offset"></param>
        internal void SetOffset(PointIntXY offset)
        {
            if (m_offset != null && m_offset != offset)
            {
                m_offset.Dispose();
            }

            m_offset = offset;
            // The field is set first, so the OffsetChanged callback raised here returns early.
            SetCurrentValue(OffsetProperty, m_offset);

            if (m_offset != null)
            {
                m_offset.SetOwner(this);
            }

            else
            {
                // A null offset is replaced by a new (0, 0) offset.
                CreateOffset();
            }
        }

        /// <summary>
        /// Internal change property.
        /// </summary>
        internal bool SetClipInsideGraph(bool clip)
        {
            // Returns true only when the value actually changes, so the caller raises Changed once
            // per real change.
            if (m_bClipInsideGraph != clip)
            {
                m_bClipInsideGraph = clip;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if X-axis offset values use unit ContentMargin. Otherwise false.
        /// </summary>
        /// <returns></returns>
        internal virtual bool Uses_XOffset_ContentMargin()
        {
            // This base version reports an information message and returns false, so dragging uses
            // the half-size branch.
            Library.ReportMessage(MessageSeverity.Information, MessageType.MissingImplementation, this, LocalString.Light(13726), new StackTrace().ToString(), false, null);
            return false;
        }

        /// <summary>
        /// Symbol width.
        /// </summary>
        /// <returns></returns>
        internal virtual float Symbol_Width()
        {
            Library.ReportMessage(MessageSeverity.Information, MessageType.MissingImplementation, this, LocalString.Light(13726), new StackTrace().ToString(), false, null);
            return 0;
        }

        /// <summary>
        /// Symbol height.
        /// </summary>
        /// <returns></returns>
        internal virtual float Symbol_Height()
        {
            Library.ReportMessage(MessageSeverity.Information, MessageType.MissingImplementation, this, LocalString.Light(13726), new StackTrace().ToString(), false, null);
            return 0;
        }

        /// <summary>
        /// Hit test for mouse movement.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="useDIP"></param>
        /// <returns></returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // The base result is ignored, and only the two symbol rectangles decide the hit.
            base.IsMouseOver(x, y, useDIP);
            // The rectangles are compared in pixels, so DIP input is converted first.
            if (useDIP) MouseItemBase.DipToPixels(ref x, ref y);
            // Symbol.
            bool mouseIsOver =
            (m_rectSymbolPage0.X <= x && x <= m_rectSymbolPage0.Right) &&
            (m_rectSymbolPage0.Y <= y && y <= m_rectSymbolPage0.Bottom) ||
            (m_rectSymbolPage1.X <= x && x <= m_rectSymbolPage1.Right) &&
            (m_rectSymbolPage1.Y <= y && y <= m_rectSymbolPage1.Bottom);

            // The bounds are inclusive, and because && binds tighter than ||, a hit in either page
            // rectangle is enough.
            return mouseIsOver;
        }

        /// <summary>
        /// Called to handle a mouse event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        /// <param name="eventType">Pressed or Released or Moved or LeftButtonDoubleClick.</param>
        /// <param name="eTarget">Target where mouse is moving.</param>
        /// <param name="leftButtonPressed">Left button is pressed or not.</param>
        /// <param name="rightButtonPressed">Right button is pressed or not.</param>
        /// <param name="middleButtonPressed">Middle button is pressed or not.</param>
        internal override bool HandleMouseEvent(MouseEventArgs e, MouseEventType eventType, Circuit.MouseEventTarget eTarget, bool leftButtonPressed, bool rightButtonPressed, bool middleButtonPressed)
        {
            // Hidden or non-interactive markers never handle mouse events, and the target is
            // always passed on as DashBoard whatever eTarget was.
            if (!m_bVisible || !m_bMouseInteraction) return false;

            return base.HandleMouseEvent(e, eventType, Circuit.MouseEventTarget.DashBoard, leftButtonPressed, rightButtonPressed, middleButtonPressed);
        }

        /// <summary>
        /// Set position of item on the beginning of dragging.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            base.SetItemDragStartPosition();

            //// Position which was before start of drag action.
            m_reservedA = m_A;
            m_reservedB = m_B;

            // The ContentMargin branch adds the full symbol height and no width. The other branch
            // adds half of each, and the float sum is truncated by the cast. Example: if Y - m_A =
            // 3 and the width is 9, then DX = (int)(3 + 4.5) = 7.
            if (this.Uses_XOffset_ContentMargin())
            {
                DX = (Y - m_A);
                DY = (int)((X - m_B) + this.Symbol_Height());
            }
            else
            {
                DX = (int)(Y - m_A + this.Symbol_Width() / 2);
                DY = (int)(X - m_B + this.Symbol_Height() / 2);
            }

            // The drag start changes the drawn position, so the vertices must be rebuilt.
            if (this.VertexData is DrawData)
            {
                (this.VertexData as DrawData).MarkVertexDataDirty();
            }
        }

        /// <summary>
        /// Set drag position.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="FinalPosition"></param>
        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            // Every drag position, the final one included, is shifted by the DX and DY set at drag
            // start.
            base.SetItemDragPosition(x + DX, y + DY, FinalPosition);
        }

        /// <summary>
        /// Sets the owner of this node and its child nodes.
        /// </summary>
        /// <param name="schemaItem"></param>
        internal override bool SetOwner(Circuit.ISchemaItem schemaItem)
        {
            bool shouldFireObservers = base.SetOwner(schemaItem);

            // m_label is dereferenced without a check, which relies on the constructors and
            // SetLabel never leaving it null.
            shouldFireObservers |= m_label.SetOwner(this);

            if (m_symbol != null)
            {
                // |= does not short-circuit, so every child gets SetOwner even after an earlier
                // one returned true.
                shouldFireObservers |= m_symbol.SetOwner(this);
            }
            else
            {
                // A missing symbol is recreated here, but a missing offset is not.
                CreateSymbol();
            }

            if (m_offset != null)
            {
                shouldFireObservers |= m_offset.SetOwner(this);
            }
            return shouldFireObservers;
        }

        /// <summary>
        /// Notification that a node in the object tree changed.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="caller"></param>
        /// <param name="generation"></param>
        /// <param name="dataName"></param>
        internal override void OnNodeChanged(object node, object caller, uint generation, string dataName)
        {
            // Void current vertex data.
            if (this.VertexData is DrawData)
            {
                (this.VertexData as DrawData).MarkVertexDataDirty();
            }

            // The marker itself is passed on as the changed node instead of the node that actually
            // changed.
            base.OnNodeChanged(this, caller, generation, dataName);
        }

        /// <summary>
        /// Marker visibility changed event.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        internal static void VisibleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            EventMarkerCommonBase<SYMBOL> marker = (EventMarkerCommonBase<SYMBOL>)d;
            bool visible = (bool)e.NewValue;

            // The mirror field gives an early return, so an unchanged value raises nothing.
            if (marker.m_bVisible == visible) return;
            marker.m_bVisible = visible;
            marker.RaiseChanged(0U, null);
        }

        /// <summary>
        /// Inherited Label changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        internal static void LabelChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            EventMarkerCommonBase<SYMBOL> marker = (EventMarkerCommonBase<SYMBOL>)d;
            Titles.EventMarkerTitle label = (Titles.EventMarkerTitle)e.NewValue;
            // The same instance returns early, so that instance is never disposed. This is what
            // lets CreateLabel and SetLabel set the property without re-entering.
            if (marker.m_label == label) return;

            marker.SetLabel(label);
            marker.RaiseChanged(0U, null);
        }

        /// <summary>
        /// Inherited Offset changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        internal static void OffsetChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            EventMarkerCommonBase<SYMBOL> marker = (EventMarkerCommonBase<SYMBOL>)d;
            var offset = (PointIntXY)e.NewValue;
            // The same instance returns early, which keeps CreateOffset and SetOffset from
            // re-entering.
            if (marker.m_offset == offset) return;

            marker.SetOffset(offset);
            marker.RaiseChanged(0U, null);
        }

        /// <summary>
        /// Inside graph clipping property changed event.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ClipInsideGraphChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            EventMarkerCommonBase<SYMBOL> marker = (EventMarkerCommonBase<SYMBOL>)d;

            // Changed is raised only when the stored flag really changed.
            if (marker.SetClipInsideGraph((bool)e.NewValue))
            {
                // Update markers.
                marker.RaiseChanged(0U, null);
            }
        }
    }
}
