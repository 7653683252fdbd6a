/*
 * Serves as the abstract base for chart event markers. It keeps four dependency properties
 * (visibility, label, symbol and offset) mirrored in internal fields, and it raises a change
 * notification only when a property callback sees a value that differs from its field. The label,
 * symbol and offset callbacks store the new value through SetLabel, SetSymbol or SetOffset, which
 * either make this marker the owner of the given sub-node or build a default one when handed null.
 * Construct builds the default sub-nodes and pushes them into the properties. Dragging captures a
 * fixed offset between the mouse and the symbol's position at drag start, then adds it to every
 * later drag position.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ComponentModel;
using A;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.EventMarkers
{
	/// <summary>
	/// Event marker common base class.
	/// </summary>
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("Event marker common base class.")]
	public abstract class EventMarkerCommonBase : Arction.WPF.LightningChartUltimate.MouseMoveItem, IDisposable
    {
        #region DependencyProperties
		/// <summary>
		/// The default of true matches the initializer of m_bVisible, so the field and the property
		/// agree before any callback has run.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(DK.B(99), 
            typeof(bool), typeof(EventMarkerCommonBase), new PropertyMetadata(true, VisibleChanged));
		
		/// <summary>
		/// Gets or sets is event marker visible or not. This is a dependency property.
		/// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets is event marker visible or not. This is a dependency property.")]
		public bool Visible
		{
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(DK.B(14526), 
            typeof(Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle), typeof(EventMarkerCommonBase), 
            new PropertyMetadata(null, LabelChanged));

        /// <summary>
        /// Gets or sets label. This is a dependency property.
        /// </summary>
        [Description("Gets or sets label. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle Label
        {
            get { return (Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

		public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register(DK.B(14537), 
            typeof(PointShapeStyle), typeof(EventMarkerCommonBase), new PropertyMetadata(null, SymbolChanged));
		
		/// <summary>
		/// Gets or sets marker symbol. This is a dependency property.
		/// </summary>
        [Description("Gets or sets marker symbol. This is a dependency property.")]
		public PointShapeStyle Symbol
		{
			get { return (PointShapeStyle)GetValue(SymbolProperty); }
			set { SetValue(SymbolProperty, value); }
		}
		
		public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(DK.B(131), 
            typeof(PointIntXY), typeof(EventMarkerCommonBase), new PropertyMetadata(null, OffsetChanged));
		
		/// <summary>
		/// Gets or sets symbol offset from it's designated position. This is a dependency property.
		/// </summary>
        [Description("Gets or sets symbol offset from it's designated position. This is a dependency property.")]
		public PointIntXY Offset
		{
			get { return (PointIntXY)GetValue(OffsetProperty); }
			set { SetValue(OffsetProperty, value); }
		}
    
    
		#region DependencyPropertyChangedCallbacks
		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            EventMarkerCommonBase o = (EventMarkerCommonBase)d;
			bool v = (bool)e.NewValue;
			// Returns without notifying when the field already holds the value, so writing back an
			// unchanged value raises no change event.
			if (o.m_bVisible == v) return;

            o.m_bVisible = v;
            o.RaiseChangedEvent(0u);
            return;
		}
		internal static void LabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            EventMarkerCommonBase o = (EventMarkerCommonBase)d;
			Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle v = (Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle)e.NewValue;
			// CreateLabel assigns m_label before calling SetCurrentValue(LabelProperty, m_label),
			// so the nested callback stops here instead of recursing or notifying twice.
			if (o.m_label == v) return;
			// A null value does not leave the marker without a label: SetLabel then builds a
			// default label and writes it back to the property.
			o.SetLabel(v);
            o.RaiseChangedEvent(0u);
            return;
		}
		internal static void SymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            EventMarkerCommonBase o = (EventMarkerCommonBase)d;
			PointShapeStyle v = (PointShapeStyle)e.NewValue;
			// The same early return guards the re-entry from CreateSymbol, which sets m_symbol
			// before it updates SymbolProperty.
			if (o.m_symbol == v) return;
			o.SetSymbol(v);
            o.RaiseChangedEvent(0u);
            return;
		}
		internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            EventMarkerCommonBase o = (EventMarkerCommonBase)d;
			PointIntXY v = (PointIntXY)e.NewValue;
			// CreateOffset assigns m_offset before it updates OffsetProperty, so that nested
			// callback returns here.
			if (o.m_offset == v) return;

            o.SetOffset(v);
            o.RaiseChangedEvent(0u);
            return;
		}
		#endregion // DependencyPropertyChangedCallbacks
        #endregion // DependencyProperties

        #region Constructor

        internal const float DefaultScale = 1f;


        internal Titles.EventMarkerTitle m_label;

        internal PointShapeStyle m_symbol;

        internal PointIntXY m_offset;

        internal System.Drawing.RectangleF m_rectSymbolPage0 = default(System.Drawing.RectangleF);

        internal System.Drawing.RectangleF m_rectSymbolPage1 = default(System.Drawing.RectangleF);

        /// <summary>
        /// The drag offsets are computed once at drag start and added to each drag position; they
        /// are transient, so they are excluded from serialization.
        /// </summary>
        [NonSerialized] 
        internal int m_iDragOffsetX;

        [NonSerialized] 
        internal int m_iDragOffsetY;

        /// <summary>
        /// This is the symbol position that SetItemDragStartPosition uses as the anchor when it
        /// computes the drag offsets.
        /// </summary>
        [NonSerialized] 
        internal int m_iSymbolX;

        [NonSerialized] 
        internal int m_iSymbolY;

        /// <summary>
        /// Mirrors the Visible property; VisibleChanged compares against this field to skip
        /// redundant notifications.
        /// </summary>
        internal bool m_bVisible = true;

        /// <summary>
        /// Cursor shown while dragging; SizeWE is the horizontal resize arrow.
        /// </summary>
        protected Cursor m_cursorDragging = Cursors.SizeWE;        


        /// <summary>
        /// Create new EventMarkerCommonBase instance.
        /// </summary>
        public EventMarkerCommonBase()
        {

        }
        

        /// <summary>
        /// Create new EventMarkerCommonBase instance.
        /// </summary>
        /// <param name="owner">EventMarkerCommonBase owner (ChartXY or AxisX).</param>
        public EventMarkerCommonBase(IChartNode owner) : base(owner)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Fills the label's fields first, then copies each one into its dependency property with
        /// SetCurrentValue, which in WPF changes the effective value without replacing its source.
        /// The final call finds m_label equal to the new value, so LabelChanged raises nothing.
        /// </summary>
        protected virtual void CreateLabel()
        {
            m_label = new Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle(this);
            m_label.m_font = new WPFFont(FontFamily.GenericSansSerif, 8f, System.Drawing.FontStyle.Regular);
            m_label.m_color = Color.White;
            m_label.m_enumHorizAlign = AlignmentHorizontal.Right;
            m_label.m_enumVertAlign = AlignmentVertical.Bottom;
            m_label.m_shadow.m_style = TextShadowStyle.Off;
            // Makes the label the owner of its font, so the font is linked to the label in the
            // owner chain.
            m_label.m_font.SetSubNodeOwners(m_label);
            m_label.SetCurrentValue(Titles.TitleBase.FontProperty, m_label.m_font);
            m_label.SetCurrentValue(Titles.TitleBase.ColorProperty, ConversionRoutines.ToWpfColor(m_label.m_color));
            m_label.SetCurrentValue(Titles.EventMarkerTitle.HorizontalAlignProperty, m_label.m_enumHorizAlign);
            m_label.SetCurrentValue(Titles.EventMarkerTitle.VerticalAlignProperty, m_label.m_enumVertAlign);
            m_label.m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_label.m_shadow.m_style);
            this.SetCurrentValue(LabelProperty, m_label);
        }


        /// <summary>
        /// Builds a 10 by 10 rectangle symbol. As in CreateLabel, the fields are set before the
        /// matching properties, so both hold the same values and the final SymbolProperty update
        /// returns early in SymbolChanged.
        /// </summary>
        protected virtual void CreateSymbol()
        {
            m_symbol = new PointShapeStyle(this);
            m_symbol.m_color1 = Color.Red;
            m_symbol.m_color2 = Color.Black;
            m_symbol.m_color3 = Color.Yellow;
            m_symbol.m_enumLinearGradientDirection = Direction.Right;
            m_symbol.m_enumShape = Shape.Rectangle;
            m_symbol.m_fHeight = 10f;
            m_symbol.m_fWidth = 10f;
            m_symbol.SetCurrentValue(PointShapeStyle.Color1Property, ConversionRoutines.ToWpfColor(m_symbol.m_color1));
            m_symbol.SetCurrentValue(PointShapeStyle.Color2Property, ConversionRoutines.ToWpfColor(m_symbol.m_color2));
            m_symbol.SetCurrentValue(PointShapeStyle.Color3Property, ConversionRoutines.ToWpfColor(m_symbol.m_color3));
            m_symbol.SetCurrentValue(PointShapeStyle.LinearGradientDirectionProperty, m_symbol.m_enumLinearGradientDirection);
            m_symbol.SetCurrentValue(PointShapeStyle.ShapeProperty, m_symbol.m_enumShape);
            m_symbol.SetCurrentValue(PointShapeStyle.HeightProperty, m_symbol.m_fHeight);
            m_symbol.SetCurrentValue(PointShapeStyle.WidthProperty, m_symbol.m_fWidth);
            this.SetCurrentValue(SymbolProperty, m_symbol);
        }


        protected virtual void CreateOffset()
        {
            // A zero offset owned by this marker, so by default the symbol sits at its designated
            // position.
            m_offset = new PointIntXY(this, 0, 0);
            this.SetCurrentValue(OffsetProperty, m_offset);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the <see cref="EventMarkerCommonBase"/> is reclaimed by garbage collection.
        /// </summary>
        ~EventMarkerCommonBase()
        {
            // The finalizer reuses Dispose. Because Dispose nulls m_symbol, a second call skips
            // the symbol.
            this.Dispose();
            return;
        }


        /// <summary>
        /// Perform tasks needed to release resources used by EventMarkerCommonBase.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Disposing the symbol and then clearing the field means that repeated Dispose calls
            // do not dispose the symbol twice.
            if (m_symbol != null)
            {
                m_symbol.Dispose();
                m_symbol = null;
            }
            return;
        }


        // Method is called when serialization process has completed.
        // Required to setup all classes where property value changing must cause repainting.
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Re-links the sub-nodes to this marker after deserialization. SetSubNodeOwners also
            // creates a default symbol when the deserialized one is missing.
            SetSubNodeOwners(this);
        }


        /// <summary>
        /// Stores the given label and claims ownership of it. For null it calls CreateLabel, whose
        /// SetCurrentValue re-enters LabelChanged, where the equality check ends the recursion.
        /// </summary>
        internal void SetLabel(Arction.WPF.LightningChartUltimate.Titles.EventMarkerTitle label)
        {
            this.m_label = label;
            if (m_label != null)
            {
                m_label.SetSubNodeOwners(this);
                return;
            }
            CreateLabel();
            
            return;
        }


        /// <summary>
        /// Follows the same pattern as SetLabel: a non-null symbol is adopted, and null triggers
        /// CreateSymbol.
        /// </summary>
        internal void SetSymbol(PointShapeStyle symbol)
        {
            this.m_symbol = symbol;
            if (m_symbol != null)
            {
                m_symbol.SetSubNodeOwners(this);
                return;
            }
            CreateSymbol();
            
            return;
        }


        /// <summary>
        /// Follows the same pattern for the offset, so the field is never left null after the
        /// setter returns.
        /// </summary>
        internal void SetOffset(PointIntXY offset)
        {
            this.m_offset = offset;
            if (m_offset != null)
            {
                m_offset.SetSubNodeOwners(this);
                return;
            }
            CreateOffset();
            
            return;
        }

        /// <summary>
        /// Records the mouse start and the offset from the mouse to the drag anchor. For a 10 by 10
        /// rectangle at symbol (100,50) with the mouse at (104,58), the offset is (100-104+5,
        /// 50-58+5) = (1,-3). Later, a mouse at (120,58) is passed on as (121,55). For flag shapes
        /// the anchor is the left edge at full height rather than the centre, giving (-4,2) here.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            base.SetItemDragStartPosition();
            m_iDragStartX = m_iMouseX;
		    m_iDragStartY = m_iMouseY;
            if (m_symbol.m_enumShape == Shape.Flag || m_symbol.m_enumShape == Shape.FlagLightning)
            {
                m_iDragOffsetX = m_iSymbolX - m_iMouseX;
                m_iDragOffsetY = (int)(m_iSymbolY - m_iMouseY + m_symbol.Height);
                return;
            }
            // The int casts truncate toward zero. With Width 9 the value is 100-104+4.5 = 0.5,
            // which becomes 0.
            m_iDragOffsetX = (int)(m_iSymbolX - m_iMouseX + m_symbol.Width / 2f);
            m_iDragOffsetY = (int)(m_iSymbolY - m_iMouseY + m_symbol.Height / 2f);
            return;
        }

        /// <summary>
        /// Shifts each mouse position by the offsets stored at drag start before the base class
        /// applies it, so the symbol keeps its grab point under the cursor.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y)
        {
            base.SetItemDragPosition( (int)(x + m_iDragOffsetX), (int)(y + m_iDragOffsetY));
            return;
        }

        /// <summary>
        /// This function tells all of it's sub-nodes to set it as their owner.
   		/// </summary>
   		/// <param name="ownerNode">Event marker owner node.</param>
   		/// <returns>True if new owner differs from old and if something was changed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool ret;
            ret = base.SetSubNodeOwners(ownerNode);

            // The results are combined with OR, so the method returns true if the base class or
            // any sub-node reports a change.
            ret |= m_label.SetSubNodeOwners(this);
            if (m_symbol != null)
            {
                ret |= m_symbol.SetSubNodeOwners(this);
            }
            else
            {
                // When the symbol is missing, a default one is built instead. Its creation does
                // not affect the returned value.
                CreateSymbol();
            }
            if (m_offset != null)
            {
                ret |= m_offset.SetSubNodeOwners(this);
            }
            return ret;
        }


        /// <inheritdoc />
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Passes this marker as the relayer instead of the incoming one, so handlers further
            // up see the marker as the node that forwarded the change.
            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Builds the default label, symbol and offset. The repeated SetCurrentValue calls write
        /// values the Create methods have already set, so the callbacks return early and raise no
        /// change events.
        /// </summary>
        protected virtual void Construct()
        {
            CreateLabel();
            CreateSymbol();
            CreateOffset();
            this.SetCurrentValue(LabelProperty, m_label);
            this.SetCurrentValue(SymbolProperty, m_symbol);
            this.SetCurrentValue(OffsetProperty, m_offset);
        }
        #endregion
    }
}
